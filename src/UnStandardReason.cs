/*
 * Keeps a list of reasons, each made of a Name string, an int Value and a list of string Args,
 * with helpers to add, rename, query, remove, clone and round-trip them through XML. GetXMLString
 * and CoverXmlTorReasons share one layout: a UnStandardReasons root holding UnStandardReason
 * elements that carry Name and Value attributes and an Args child of Arg elements. Merge and
 * SetName change Name on existing reason objects in place, while Clone builds new reason objects
 * with new Args lists.
 */
namespace Jalnovik.EDS.ConvertToPackage
{
    using System;
    using System.Collections.Generic;
    using System.Security.Cryptography;
    using System.Xml.Linq;

    /// <summary>
    /// 不标准原因列表
    /// </summary>
    public class UnStandardReasons : List<UnStandardReason>,ICloneable
    {
        /// <summary>
        /// 添加原因 参数列表
        /// </summary>
        /// <param name="name"></param>
        /// <param name="unValue"></param>
        /// <param name="args"></param>
        public void Add(string name, int unValue, params string[] args)
        {
            // Null or empty args are skipped, so Add(n, v, "a", "", null) stores only "a". A call
            // with no extra args binds to the two-parameter overload instead.
            UnStandardReason un = new UnStandardReason(name, unValue);
            foreach (var item in args)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    un.Args.Add(item);
                }
            }
            // Binds to List<UnStandardReason>.Add, because the argument is a single reason.
            this.Add(un);
        }

        /// <summary>
        /// 无参原因
        /// </summary>
        /// <param name="name">类型</param>
        /// <param name="unValue">原因枚举</param>
        public void Add(string name, int unValue)
        {
            this.Add(new UnStandardReason(name, unValue));
        }

        /// <summary>
        ///  合并原因 --计算预处理中使用
        /// </summary>
        /// <param name="name"></param>
        /// <param name="reasons"></param>
        public void Merge(string name,UnStandardReasons reasons)
        {
            // The same reason objects are added, not copies, and their Name is overwritten first,
            // so the source list sees the new name as well. reasons must not be this list, because
            // adding to a list while enumerating it throws InvalidOperationException.
            foreach (var item in reasons)
            {
                item.Name = name;
                this.Add(item);
            }
        }

        /// <summary>
        /// 设置原因参数 --- 必须在原因已加入后
        /// </summary>
        /// <param name="reason"></param>
        /// <param name="arg"></param>
        public void SetReasonArgs(int reason,string arg)
        {
            // Appends arg to every reason with a matching Value. With no match nothing happens,
            // which is why the reason has to be added first.
            foreach (var item in this)
            {
                if (item.Value == reason)
                {
                    item.Args.Add(arg);
                }
            }
        }

        /// <summary>
        /// 是否存在某个原因
        /// </summary>
        /// <param name="reason"></param>
        /// <returns></returns>
        public bool HasReason(int reason)
        {
            foreach (var item in this)
            {
                if (item.Value == reason)
                {
                    return true;
                }
            }
            return false;
        }

        public string GetXMLString()
        {
            XElement root = new XElement(XName.Get("UnStandardReasons"));
            foreach (var item in this)
            {
                XElement node = new XElement(XName.Get("UnStandardReason"));
                node.SetAttributeValue(XName.Get("Name"), item.Name);
                node.SetAttributeValue(XName.Get("Value"), item.Value);
                // Args is written even when empty, because CoverXmlTorReasons reads the Args child
                // of every reason element.
                XElement nodeArgs = new XElement(XName.Get("Args"));
                node.Add(nodeArgs);
                foreach (var arg in item.Args)
                {
                    XElement nodeArg = new XElement(XName.Get("Arg"), arg);
                    nodeArgs.Add(nodeArg);
                }
                root.Add(node);
            }
            return root.ToString();
        }

        /// <summary>
        /// 根据XMLString解析
        /// </summary>
        /// <param name="resonsXML"></param>
        public static UnStandardReasons CoverXmlTorReasons(string resonsXML)
        {
            UnStandardReasons rea = new UnStandardReasons();
            // Null or empty input gives an empty list rather than an exception.
            if (string.IsNullOrEmpty(resonsXML))
            {
                return rea;
            }
            // Malformed text makes XElement.Parse throw, while a well-formed document with another
            // root name returns the empty list below.
            XElement root = XElement.Parse(resonsXML);
            if (root.Name != XName.Get("UnStandardReasons"))
            {//错误格式返回
                return rea;
            }
            // Every child of the root is read as a reason whatever its element name, and Value
            // must parse as an int or int.Parse throws.
            foreach (var item in root.Elements())
            {
                var name = item.Attribute(XName.Get("Name"));
                var value = item.Attribute(XName.Get("Value"));
                var nodeArgs = item.Element(XName.Get("Args")).Elements();
                UnStandardReason reason = new UnStandardReason(name.Value, int.Parse(value.Value));
                foreach (var arg in nodeArgs)
                {
                    reason.Args.Add(arg.Value);
                }
                rea.Add(reason);
            }
            return rea;
        }

        public void SetName(string name)
        {
            foreach (var item in this)
            {
                item.Name = name;
            }
        }

        /// <summary>
        /// 移除特定名称的原因
        /// </summary>
        /// <param name="name"></param>
        public void RemoveForName(string name)
        {
            // Walks backwards so that removing an item does not shift the indices still to be
            // visited.
            for (int i = this.Count - 1; i >= 0; i--)
            {
                if (this[i].Name == name)
                {
                    this.Remove(this[i]);
                }
            }
        }

        #region ICloneable 成员

       /// <summary>
       /// Drops null entries and clones each remaining reason, so editing Name or Args on the copy
       /// leaves this list untouched.
       /// </summary>
       public object Clone()
        {
           UnStandardReasons rea = new UnStandardReasons();
            foreach (var item in this)
            {
                if (item != null)
                {
                    rea.Add(item.Clone() as UnStandardReason);
                }     
            }
            return rea;
        }

        #endregion
    }

    /// <summary>
    /// 不标准原因分类以及参数
    /// </summary>
    public class UnStandardReason : ICloneable
    {
        /// <summary>
        /// 原因类型
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 原因
        /// </summary>
        public int Value { get; set; }
        /// <summary>
        /// 不标准原因
        /// </summary>
        public List<string> Args = new List<string>();

        /// <summary>
        /// Leaves Name null.
        /// </summary>
        public UnStandardReason(int unValue)
        {
            this.Value = unValue;
        }

        public UnStandardReason(string name, int unValue)
        {
            this.Name = name;
            this.Value = unValue;
        }

        #region ICloneable 成员

        public object Clone()
        {
            UnStandardReason rea = new UnStandardReason(this.Name, this.Value);
            // If Args was set to null, the clone keeps the empty list from its field initializer;
            // otherwise it gets a new list with the same strings in the same order.
            if (this.Args != null)
            {
                rea.Args = new List<string>();
                foreach (var item in this.Args)
                {
                    rea.Args.Add(item);
                }
            }
            return rea;
        }

        #endregion
    }
}
