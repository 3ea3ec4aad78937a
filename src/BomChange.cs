/*
 * Sets up the state of the partial BomChange class when it is constructed. Every constructor
 * stores the root guid, the base BOM list, the DTXH value and the standard-run flag, and then
 * attaches a message handler. The many dictionaries and lists begin empty and are filled by other
 * members during conversion. Three delegate properties (GetStandardBomRoot, GetStandardBoms,
 * GetChildPart) can be replaced by callers, and each getter installs a default on first read if
 * none was set. ContractNo falls back to DTXH and the root guid when no contract number was given.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Jalnovik.EDS.ConvertToPackage
{
    public partial class BomChange
    {
        /// <summary>
        /// Assigned only by the two constructors that take a Func&lt;string, string&gt;, which wrap
        /// it in GetDrawingNo. It stays null when that func is null or when another constructor is
        /// used.
        /// </summary>
        public GetDrawingNo GetPackageDrawingNumber;
        public List<object> PackagePartInfos { get; set; }
        #region 构造函数
        /// <summary>
        /// PartGuid 由BomGuid创建，反之亦然
        /// </summary>
        public string BomGuidCreateProp { get; set; }
        /// <summary>
        /// PartGuid 由BomGuid创建，反之亦然
        /// </summary>
        public string PartGuidCreateProp { get; set; }
        public string Uom_MfgOrEnter { get; set; }
        public string Uom_PackagePart { get; set; }
        private List<EdsBom> _dataBoms;
        private Guid? _rootGuid;
        /// <summary>
        /// Copied from the petStandardRun argument. It is false when the first two constructors are
        /// called without that argument.
        /// </summary>
        private Boolean _PETStandardRun { get; set; }
        private List<BomJoinPartBase> _baseBoms;
        /// <summary>
        /// Besides being stored, this value becomes the fallback contract number through the
        /// ContractNo getter.
        /// </summary>
        private string DTXH { get; set; }
        /// <summary>
        /// 转换错误记录
        /// </summary>
        public List<ErrorBom> ConvertErrors = new List<ErrorBom>();
        /// <summary>
        /// key partNo-PartGuid Value SumQuantityAfter_费用项目独立_开启独立的费用项目控制
        /// </summary>
        public Dictionary<string, KeyValuePair<double, double>> VerifyQuantityResult = new Dictionary<string, KeyValuePair<double, double>>();

        /// <summary>
        /// 非标叶子节点层级，用于标记标准件用量是否要停止
        /// </summary>
        public List<int> UnstandardChildStopLevel = new List<int>();

        public Boolean IsWriteLog = true;

        /// <summary>
        /// 当前项目EDS配置参数
        /// </summary>
        public List<EdsDbPropertyOrg> EdsDbPropertys = new List<EdsDbPropertyOrg>();
        /// <summary>
        /// 合同号
        /// </summary>
        private string _contractNo;
        private bool IsOtherHasChild { get; set; }
        /// <summary>
        /// Reading this property has a side effect. When the backing field is null or empty, it
        /// copies DTXH in and also overwrites _contractGuid with _rootGuid. For example, if the
        /// second constructor gets contractNo "" and contractGuid G, the first read returns DTXH
        /// and replaces G with the root guid.
        /// </summary>
        private string ContractNo
        {
            get
            {
                if (string.IsNullOrEmpty(this._contractNo))
                {
                    // The number and the guid are reassigned together so that the fallback
                    // contract number always comes with the root guid as its id.
                    this._contractNo = this.DTXH;
                    this._contractGuid = this._rootGuid;
                }
                return this._contractNo;
            }
            // The setter writes only the number and leaves _contractGuid as it is.
            set { _contractNo = value; }
        }
        private Guid? _contractGuid;
        private bool _isPartPacking;
        /// <summary>
        /// 返回标准产品BomRoot
        /// </summary>
        private Func<BomJoinPartBase, Guid?> getStandardBomRoot;
        /// <summary>
        /// The default, installed lazily on first read, returns null for any part. Callers
        /// therefore get no standard root unless they assign their own function.
        /// </summary>
        public Func<BomJoinPartBase, Guid?> GetStandardBomRoot
        {
            get
            {
                if (getStandardBomRoot == null)
                {
                    getStandardBomRoot = (x) =>
                    {
                        return null;
                    };
                }
                return getStandardBomRoot;
            }
            set { getStandardBomRoot = value; }
        }
        /// <summary>
        /// 返回标准产品Bom
        /// </summary>
        private Func<Guid,List<BomJoinPartBase>> getStandardBoms;
        /// <summary>
        /// The default returns a new empty list on every call. Callers can add to the result
        /// without changing any shared state.
        /// </summary>
        public Func<Guid,List<BomJoinPartBase>> GetStandardBoms
        {
            get
            {
                if (getStandardBoms == null)
                {
                    // Get standard boms func defaut is empty func
                    getStandardBoms = (x) =>
                    {
                        return new List<BomJoinPartBase>();
                    };
                }
                return getStandardBoms;
            }
            set { getStandardBoms = value; }
        }
        /// <summary>
        /// 判断子项关系
        /// </summary>
        private Func<BomJoinPartBase,BomJoinPartBase, bool> getChildPart;
        /// <summary>
        /// The default returns true when the first argument's BomRootGuid equals the second
        /// argument's PartGuid. Assigning a new function replaces this test for every later read.
        /// </summary>
        public Func<BomJoinPartBase, BomJoinPartBase, bool> GetChildPart
        {
            get
            {
                if (getChildPart == null)
                {
                    getChildPart = (x,y) =>
                    {
                        return x.BomRootGuid == y.PartGuid;
                    };
                }
                return getChildPart;
            }
            set { getChildPart = value; }
        }
        #endregion
        private Dictionary<string, double> _sourceBoms = new Dictionary<string, double>();
        private Dictionary<string, double> _transformedBoms = new Dictionary<string, double>();
        /// <summary>
        /// End  ignore part list
        /// Outer Key Parent Part No
        /// Inner Key Part No
        /// Value Qutostraint
        /// </summary>
        private Dictionary<String, Dictionary<String, Double>> _ignorePartList = new Dictionary<string, Dictionary<string, Double>>();
        private List<BomJoinPartBase> _alreadyMerged = new List<BomJoinPartBase>();
        private List<BomJoinPartBase> _pbodsParts = new List<BomJoinPartBase>();
        private Dictionary<Int32, Guid> _deletePartNos = new Dictionary<Int32, Guid>();
        private List<Guid> _deletePartNoAEs = new List<Guid>();
        private Dictionary<String, PackagePartEntity> _packageParentInfos = new Dictionary<string, PackagePartEntity>();
        private Dictionary<String, BomJoinPartBase> _packageIDs = new Dictionary<String, BomJoinPartBase>();
        private Dictionary<String, String> _packageDrawingNos = new Dictionary<string, string>();
        private List<String> _deletePackages = new List<String>();
        private Dictionary<String, String> _mfgAndEnterMapping = new Dictionary<string, string>();
        private Dictionary<String, Guid?> _mfgAndEnterBomIdMapping = new Dictionary<string, Guid?>();
        private List<String> _allFm = new List<string>();
        private Dictionary<Guid?, String> _partToGuid = new Dictionary<Guid?, String>();
        /// <summary>
        /// Holds the int values of the four DrawingTypeCode members A, E, EC and WS, so codes can
        /// be checked by list membership.
        /// </summary>
        private List<Int32> _drawingTypeCode = new List<int>() { (int)DrawingTypeCode.A, (int)DrawingTypeCode.E, (int)DrawingTypeCode.EC, (int)DrawingTypeCode.WS };
        private StringBuilder _stringBuilder = new StringBuilder();
        /// <summary>
        /// 替代件使用记录 
        /// </summary>
        private List<BomJoinPartBase> _pbodsPartsInUse = new List<BomJoinPartBase>();
        /// <summary>
        /// 替代件结束 可能还有剩余 但不再使用
        /// 至于校验 校验所有的使用计数
        /// 被用到的替代件记录在useingpbodsparts中 至于用光 就是简单的删除
        /// </summary>
        private List<PBODSChildEntity> _pbodsChildsRemain = new List<PBODSChildEntity>();
        /// <summary>
        /// Each constructor uses += on this delegate. The first four add a no-op lambda, so Message
        /// is not null after those constructors run.
        /// </summary>
        private Action<string> Message;
        /// <summary>
        /// 设计父项列表，转入检查
        /// </summary>
        private string _designBomData;
        /// <summary>
        /// 预打包前父项列表，转入检查
        /// </summary>
        private string _beforeSplitPackageBomData;
        /// <summary>
        /// 中间整个执行过程的Bom更新，转检查替代件数据。
        /// </summary>
        private string _bomData;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="rootGuid"></param>
        /// <param name="baseBoms"></param>
        /// <param name="dtxh"></param>
        public BomChange(Guid rootGuid, List<BomJoinPartBase> baseBoms, string dtxh, bool petStandardRun = false)
        {
            // This is the minimal constructor. ContractNo and _contractGuid are left unset, so the
            // first read of ContractNo falls back to DTXH and the root guid.
            this._rootGuid = rootGuid;
            this._baseBoms = baseBoms;
            this.DTXH = dtxh;
            _PETStandardRun = petStandardRun;
            this.Message += x => { };
        }

        public BomChange(Guid rootGuid, List<BomJoinPartBase> baseBoms, string dtxh, string contractNo, Guid? contractGuid, bool petStandardRun = false)
        {
            // The contract number is set through the property setter before DTXH is stored. This
            // works because the setter does not read DTXH; only the getter does.
            this.ContractNo = contractNo;
            // An explicit contract guid set here is kept only while ContractNo is non-empty.
            this._contractGuid = contractGuid;
            this._rootGuid = rootGuid;
            this._baseBoms = baseBoms;
            this.DTXH = dtxh;
            _PETStandardRun = petStandardRun;
            this.Message += x => { };
        }
        /// <summary>
        /// 构造BomChange对象
        /// </summary>
        /// <param name="baseBoms">BOM</param>
        /// <param name="dtxh">DTXH</param>
        /// <param name="petStandardRun">true标准件执行标准件环节 false</param>
        public BomChange(Guid rootGuid, List<BomJoinPartBase> baseBoms, string dtxh, IDataBaseOperator dataBaseOperator, Boolean petStandardRun)
        {
            this._rootGuid = rootGuid;
            this._baseBoms = baseBoms;
            this.DTXH = dtxh;
            _PETStandardRun = petStandardRun;
            this.Message += x => { };
        }

        /// <summary>
        /// 构造BomChange对象
        /// </summary>
        /// <param name="baseBoms">BOM</param>
        /// <param name="dtxh">DTXH</param>
        /// <param name="getDrawingNumber">获取图号的委托</param>
        public BomChange(Guid rootGuid, List<BomJoinPartBase> baseBoms, string dtxh, Func<string, string> getDrawingNumber, IDataBaseOperator dataBaseOperator, Boolean petStandardRun)
        {
            this._rootGuid = rootGuid;
            this._baseBoms = baseBoms;
            this.DTXH = dtxh;
            // A null func leaves GetPackageDrawingNumber null rather than wrapping it in an empty
            // delegate.
            this.GetPackageDrawingNumber = getDrawingNumber == null ? null : new GetDrawingNo(getDrawingNumber);
            _PETStandardRun = petStandardRun;
            this.Message += x => { };
        }

        /// <summary>
        /// 构造BomChange对象
        /// </summary>
        /// <param name="baseBoms">BOM</param>
        /// <param name="dtxh">DTXH</param>
        /// <param name="getDrawingNumber">获取图号的委托</param>
        /// <param name="dataBaseOperator">数据库操作对象</param>
        public BomChange(Guid rootGuid, List<BomJoinPartBase> baseBoms, string dtxh, Func<string, string> getDrawingNumber, Action<string> message, IDataBaseOperator dataBaseOperator, Boolean petStandardRun)
        {
            this._rootGuid = rootGuid;
            this._baseBoms = baseBoms;
            this.DTXH = dtxh;
            // Same wrapping rule as the previous constructor: a null getDrawingNumber leaves the
            // field null.
            this.GetPackageDrawingNumber = getDrawingNumber == null ? null : new GetDrawingNo(getDrawingNumber);
            _PETStandardRun = petStandardRun;
            // Here the caller's handler is attached instead of the no-op. If message is null,
            // Message stays null after construction.
            this.Message += message;
        }
    }
}
