/*
 * Static string helpers for part numbers and package codes. TryGet3DLoopName splits a part number
 * into the text outside and inside parentheses, and GetPackageType classifies a package identity
 * with anchored regular expressions. GetNQty and GetQty read numbers, falling back to 1.
 * GetPBODSAndQty parses a comma-separated list of names with optional parenthesized quantities
 * into a dictionary. No method keeps state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Jalnovik.EDS.ConvertToPackage
{
    /// <summary>
    /// 常用方法
    /// </summary>
    public class BusinessCommon
    {
        /// <summary>
        /// 从abcd(pipe) 获取到 abcd pipe
        /// </summary>
        /// <param name="partNo"></param>
        /// <param name="sourceNo"></param>
        /// <param name="suffix"></param>
        /// <returns></returns>
        public static bool TryGet3DLoopName(string partNo, out string sourceNo, out string suffix)
        {
            // Example: "abcd(pipe)" gives "abcd" and "pipe" and returns true, while "ab(c)d" gives
            // "abd" and "c". A '(' met while already inside goes into the suffix, the first ')'
            // ends the suffix, and a ')' with no '(' before it is dropped.
            StringBuilder formatedPartNo = new StringBuilder();
            StringBuilder suffixBuilder = new StringBuilder();
            bool isIncludeBrace = false;
            bool isMatch = false;
            foreach (char ch in partNo)
            {
                if (ch == '(' && !isIncludeBrace)
                {
                    isIncludeBrace = true;
                    isMatch = true;
                    continue;
                }
                else if (ch == ')')
                {
                    isIncludeBrace = false;
                    continue;
                }
                if (!isIncludeBrace)
                {
                    formatedPartNo.Append(ch);
                    continue;
                }
                suffixBuilder.Append(ch);
            }
            sourceNo = formatedPartNo.ToString();
            suffix = suffixBuilder.ToString();
            // Returns true whenever a '(' was seen, even if no ')' follows, in which case the
            // suffix runs to the end.
            return isMatch;
        }
        
        /// <summary>
        /// 比较对象是否相等
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <param name="des"></param>
        /// <returns></returns>
        public static bool EqulesList<T>(List<T> source, List<T> des)
        {
            // Items are compared by position with object.Equals, so the same items in another
            // order count as different. A null list throws.
            if (source.Count != des.Count)
            {
                return false;
            }
            for (int i = 0; i < source.Count; i++)
            {
                if (!object.Equals(source[i], des[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 判断是否为空或者为NA
        /// </summary>
        /// <param name="temp"></param>
        /// <returns></returns>
        public static bool IsEmpty(string temp)
        {
            // The NA check is exact and case-sensitive, and surrounding whitespace is not trimmed.
            if (string.IsNullOrWhiteSpace(temp) || "NA" == temp)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取数据包类型,包括松散件和BOM
        /// </summary>
        /// <param name="packageIdentity">分箱信息,@0表示松散件</param>
        /// <param name="packageNo">包号</param>
        /// <returns></returns>
        public static PackageIdentityType GetPackageType(string packageIdentity, string packageNo)
        {
            // Checks run in a fixed order. "@(n)" or "PP(n)" gives Number first. After that, any
            // non-empty packageNo gives PackagePart before the @-number and PPV checks are
            // reached.
            Regex regex = new Regex(@"^(@|PP)\([0-9]+\)$");
            if (!string.IsNullOrEmpty(packageIdentity) && regex.Match(packageIdentity).Success)
            {
                return PackageIdentityType.Number;
            }

            regex = new Regex(@"^@0$");

            //采用这种方法,防止用户随便写了包号
            if (!IsEmpty(packageNo))
            {
                return PackageIdentityType.PackagePart;
            }

            // Example: with packageNo empty, "@0" and "@15" give PPC, while "@" alone or "@1a"
            // fall through to None.
            regex = new Regex(@"^@[0-9]+$");
            if (!string.IsNullOrEmpty(packageIdentity) && regex.Match(packageIdentity).Success)
            {
                return PackageIdentityType.PPC;
            }

            regex = new Regex(@"^PPV$");
            if (!string.IsNullOrEmpty(packageIdentity) && regex.Match(packageIdentity).Success)
            {
                return PackageIdentityType.PPV;
            }

            return PackageIdentityType.None;
        }


        /// <summary>
        /// 获取数量
        /// </summary>
        /// <param name="qty"></param>
        /// <returns></returns>
        public static double GetQty(string qty)
        {
            double result;
            // Parsing follows the current culture, and null, empty or non-numeric text counts as
            // 1.
            if (double.TryParse(qty, out result))
            {
                return result;
            }
            return 1;
        }
        /// <summary>
        /// 获取N件装中的N
        /// </summary>
        /// <param name="packageIdentity"></param>
        /// <returns></returns>
        public static int GetNQty(string packageIdentity)
        {
            // Takes the characters after the first '(' up to the next ')', so "@(12)" gives 12.
            // With no '(' or a non-integer inside, the result is 1. Without a closing ')', the
            // rest of the string is read. A null argument throws.
            bool result = false;
            StringBuilder qty = new StringBuilder();
            foreach (char ch in packageIdentity)
            {
                if (!result)
                {
                    if (ch == '(')
                    {
                        result = true;
                    }
                    continue;
                }
                if (ch == ')')
                {
                    break;
                }
                qty.Append(ch);
            }
            int mqty;
            if (int.TryParse(qty.ToString(), out mqty))
            {
                return mqty;
            }
            return 1;
        }

        /// <summary>
        /// 获取PPC的子件信息
        /// </summary>
        /// <param name="source">DE,3(DEU,5D),E</param>
        /// <returns></returns>
        public static Dictionary<string, object> GetPBODSAndQty(string source)
        {
            // Commas split entries even inside parentheses. "A(2),B(E),C" gives A mapped to 2.0, B
            // to the E marker, and C to its unparsed quantity text. A repeated name makes
            // Dictionary.Add throw ArgumentException.
            Dictionary<string, object> result = new Dictionary<string, object>();
            bool isQTY = false;
            StringBuilder drawingNOEntity = new StringBuilder();
            StringBuilder drawingQty = new StringBuilder();
            foreach (char ch in source)
            {
                if (ch == '(')
                {
                    isQTY = true;
                    continue;
                }
                if (ch == ')')
                {
                    isQTY = false;
                    continue;
                }
                if (ch == ',')
                {
                    // Values are boxed: the E marker stays a string, parsed numbers become double,
                    // and any other quantity text is kept as a string.
                    if (drawingQty.ToString() == PackageSplitString.E)
                    {
                        result.Add(drawingNOEntity.ToString(), PackageSplitString.E);
                    }
                    else
                    {
                        double drawingQtyValue;
                        if (double.TryParse(drawingQty.ToString(), out drawingQtyValue))
                        {
                            result.Add(drawingNOEntity.ToString(), drawingQtyValue);
                        }
                        else
                        {
                            result.Add(drawingNOEntity.ToString(), drawingQty.ToString());
                        }
                    }
                    drawingNOEntity = new StringBuilder();
                    drawingQty = new StringBuilder();
                    isQTY = false;
                    continue;
                }
                if (isQTY)
                {
                    drawingQty.Append(ch);
                    continue;
                }
                drawingNOEntity.Append(ch);
            }
            // The last entry has no trailing comma, so it is added here, but only if its name is
            // non-empty.
            if (drawingNOEntity.Length != 0)
            {
                if (drawingQty.ToString() == PackageSplitString.E)
                {
                    result.Add(drawingNOEntity.ToString(), PackageSplitString.E);
                }
                else
                {
                    double drawingQtyValue;
                    if (double.TryParse(drawingQty.ToString(), out drawingQtyValue))
                    {
                        result.Add(drawingNOEntity.ToString(), drawingQtyValue);
                    }
                    else
                    {
                        result.Add(drawingNOEntity.ToString(), drawingQty.ToString());
                    }
                }
            }
            return result;
        }
    }
}
