/*
 * Reflection and string utilities shared by the conversion code. EntityChange copies property
 * values with matching names between objects, and MakeStringAdd produces the next letter code in a
 * base-26 sequence. MakeListToString joins strings. GetPartGuid builds a text from configured
 * property values of a part and its BOM rows, then hashes it through GetGuid into a deterministic
 * Guid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Security.Cryptography;

namespace Jalnovik.EDS.ConvertToPackage
{
    /// <summary>
    /// 公用方法类
    /// </summary>
    public static class CommonMethod
    {
        /// <summary>
        /// 转换两个实体之间值，实体必须属性与Source需要转换的属性一致
        /// </summary>
        /// <param name="objSource">资源数据</param>
        /// <param name="objDes">目标数据</param>
        /// <param name="dic">特殊转换字段 Key资源字段 ，value 转换字段</param>
        public static void EntityChange(object objSource, object objDes, Dictionary<string, string> dic = null)
        {
            // Keys of dic are destination property names, and values are the source property names
            // to read. Null source values leave the destination unchanged, and SetValue failures
            // such as a type mismatch or a read-only property are ignored.
            Type sourceType = objSource.GetType();
            foreach (PropertyInfo pi in objDes.GetType().GetProperties())
            {
                //排除的属性
                if (ConstValue.NotChangeProperty.Contains(pi.Name))
                {
                    continue;
                }
                string sourceName = pi.Name;
                if (dic != null && dic.ContainsKey(pi.Name))
                {
                    sourceName = dic[pi.Name];
                }
                PropertyInfo sourceProperty = sourceType.GetProperty(sourceName);
                if (sourceProperty != null)
                {
                    object value = sourceProperty.GetValue(objSource, null);
                    if (value != null)
                    {
                        try
                        {
                            pi.SetValue(objDes, value, null);
                        }
                        catch
                        {
                            //由于属性与GridView顺序不一致导致一一对应不上 这里可以忽略
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 生成字符，其实就是26进制码表
        /// </summary>
        /// <param name="abc"></param>
        /// <param name="maxLenth"></param>
        /// <returns></returns>
        public static string MakeStringAdd(string abc, int maxLenth)
        {
            // Increments from the rightmost letter with carry: "A" becomes "B", "AZ" becomes "BA"
            // and "ZZ" becomes "AAA". Null or empty input starts at "A".
            if (string.IsNullOrEmpty(abc))
            {
                return "A";
            }
            bool up = true;
            StringBuilder result = new StringBuilder();
            for (int i = abc.Length - 1; i >= 0; i--)
            {
                if (up)
                {
                    if (abc[i] == 'Z')
                    {
                        up = true;
                        result.Insert(0, 'A');
                    }
                    else
                    {
                        result.Insert(0, (char)(abc[i] + 1));
                        up = false;
                    }
                }
                else
                {
                    result.Insert(0, abc[i]);
                }
            }
            // A carry out of the leftmost letter adds a new leading 'A'. This is how the length
            // can grow past maxLenth and raise the exception below.
            if (up)
            {
                result.Insert(0, 'A');
            }
            if (result.Length > maxLenth)
            {
                throw new Exception();
            }
            return result.ToString();
        }
        /// <summary>
        /// 将集合转成字符串
        /// </summary>
        /// <param name="list">集合</param>
        /// <param name="splitChar">字符串间的标记</param>
        /// <returns></returns>
        public static string MakeListToString(List<string> list, char splitChar = ',')
        {
            // A null or empty list gives an empty string. The separator goes only between items,
            // so a, b, c give "a,b,c".
            if (list == null || list.Count == 0)
            {
                return string.Empty;
            }
            StringBuilder result = new StringBuilder();
            result.Append(list[0]);
            for (int i = 1; i < list.Count; i++)
            {
                result.Append(splitChar);
                result.Append(list[i]);
            }
            return result.ToString();
        }

        /// <summary>
        /// 数量格式化
        /// </summary>
        public static string QTYFORMAT
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 获取PartGuid
        /// </summary>
        /// <param name="part">Part</param>
        /// <param name="boms">包含的Part</param>
        /// <param name="bomProps">Bom配置唯一性属性列表</param>
        /// <param name="partProps">Part配置唯一性属性列表</param>
        /// <param name="properties">属性表</param>
        /// <returns></returns>
        public static Guid GetPartGuid(BomJoinPartBase part, List<BomJoinPartBase> boms, string[] bomProps, string[] partProps,
            IList<EdsDbPropertyOrg> properties)
        {
            // Rows are sorted by OrderId first, so the text does not depend on the list's order
            // unless rows share an OrderId.
            BomJoinPartBase[] bomObjs = boms.OrderBy(p => p.OrderId).ToArray();
            StringBuilder result = new StringBuilder();
            // The leading newline keeps the text non-empty, so GetGuid never gets an empty string,
            // even when no properties are listed.
            result.AppendLine();
            foreach (BomJoinPartBase bomObj in bomObjs)
            {
                foreach (string pitem in bomProps)
                {
                    result.AppendLine(GetConfigProperyValue(bomObj, pitem, properties));
                }
            }
            foreach (string pitem in partProps)
            {
                result.AppendLine(GetConfigProperyValue(part, pitem, properties));
            }
            return GetGuid(result.ToString());
        }
        /// <summary>
        /// 获得Part对应的属性的值
        /// </summary>
        /// <param name="pitem">属性编号</param>
        /// <param name="partObj">Part对象</param>
        /// <returns></returns>
        private static string GetConfigProperyValue(BomJoinPartBase partObj, string pitem, IList<EdsDbPropertyOrg> properties)
        {
            // A numeric pitem is read as a property id and mapped to its database column name
            // through properties. Any other pitem, or an id that is not found, is used as the
            // column name itself.
            int pId;
            string partColumn = string.Empty;
            if (int.TryParse(pitem, out pId))
            {
                EdsDbPropertyOrg propertyOrg = properties.FirstOrDefault(o => o.PropId == pId);
                if (propertyOrg != null)
                {
                    partColumn = propertyOrg.DbColName;
                }
                else
                {
                    partColumn = pitem;
                }
            }
            else
            {
                partColumn = pitem;
            }
            // Property names match case-insensitively. An unknown column yields an empty string
            // instead of a labelled line.
            PropertyInfo pinfo = partObj.GetType().GetProperties().FirstOrDefault(o => o.Name.ToLower() == partColumn.ToLower());
            if (pinfo == null)
            {
                return string.Empty;
            }
            object value = pinfo.GetValue(partObj, null);
            if (value == null)
            {
                value = string.Empty;
            }
            // For drawing types A, WS, E and EC, the parenthesized suffix is removed from the
            // value, so "abcd(pipe)" becomes "abcd".
            if (partObj.DrawingTypeCode == (int)DrawingTypeCode.A || partObj.DrawingTypeCode == (int)DrawingTypeCode.WS || partObj.DrawingTypeCode == (int)DrawingTypeCode.E || partObj.DrawingTypeCode == (int)DrawingTypeCode.EC)
            {
                if (!string.IsNullOrEmpty("" + value))
                {
                    string sourcePartNo;
                    string suffix;
                    BusinessCommon.TryGet3DLoopName("" + value, out  sourcePartNo, out suffix);
                    value = sourcePartNo;
                }
            }
            // Example: with pitem "12" mapped to column F3000 and value abcd, the line reads
            // "12(F3000):abcd".
            return string.Format("{0}({1}):{2}", pitem, partColumn, value);
        }

        /// <summary>
        /// MD5
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static Guid GetGuid(string text)
        {
            if (string.IsNullOrEmpty(text))
                throw new ArgumentNullException("text");

            using MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            // The 16-byte MD5 digest of the UTF-8 text fills the Guid directly, so equal texts
            // always give equal Guids.
            return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(text)));
        } 
    }
}
