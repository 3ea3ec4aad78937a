/*
 * Serves localized strings from resources embedded in this assembly, keeping one cached helper per
 * culture name. GetString takes the shared lock, reads ConfigLanguage (which defaults to "zh-CN"),
 * and creates the helper for that language on first use. It then reads the key from the
 * ResourceSet that the constructor stored in languageResourceDic. Each time the constructor runs,
 * it overwrites the static culture, assembly and resource manager fields. GetStringFromLanguage
 * switches ConfigLanguage for one lookup and restores it inside the lock.
 */
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Resources;
using System.Globalization;

namespace Velririx.EDS.ExcelAddIn.LanguagePackage
{
    public class LanguageHelper_ConvertToPackage
    {
        /// <summary>
        /// Guards both dictionaries and the ConfigLanguage swap. Monitor locks are reentrant, so
        /// GetStringFromLanguage can call GetString while it already holds this lock.
        /// </summary>
        private static object syncObject = new object();
        /// <summary>
        /// Created on the first instance request and holds one helper per culture name, so each
        /// language's resources load only once.
        /// </summary>
        private static IDictionary<string, LanguageHelper_ConvertToPackage> languageHelperDic = null;
        /// <summary>
        /// 适合于当前所设置的语言（Language）------------变成语言版本存储变量
        /// </summary>
        private static IDictionary<string, ResourceSet> languageResourceDic = new Dictionary<string, ResourceSet>();
        /// <summary>
        /// 当前被使用的语言
        /// </summary>
        private static string currentCultureInfo = null;
        /// <summary>
        /// 当前程序所在的程序集------------------变量
        /// </summary>
        private static Assembly currentAssembly = null;
        /// <summary>
        /// 当前程序集下的资资源管理器----------变量
        /// </summary>
        private static ResourceManager currentResourceManager = null;

        /// <summary>
        /// 存放语言资源对象，以language为key存储
        /// </summary>
        /// <param name="language"></param>
        private LanguageHelper_ConvertToPackage(string language)
        {
            if (language == null || language.Length <= 0)
            {
                currentCultureInfo = "zh-CN";
            }
            else
            {
                currentCultureInfo = language;
            }
            currentAssembly = Assembly.GetAssembly(this.GetType());
            currentResourceManager = new ResourceManager("Jalnovik.EDS.ConvertToPackage.LanguagePackage.Languages", currentAssembly);
            ResourceSet resourceSet = null;
            try
            {
                // With tryParents false the result is non-null only when resources exist for this
                // exact culture. The second call, with tryParents true, can fall back to parent or
                // neutral resources.
                SupportConfigLanguage = currentResourceManager.GetResourceSet(new CultureInfo(currentCultureInfo), true, false) != null;
                resourceSet = currentResourceManager.GetResourceSet(new CultureInfo(currentCultureInfo), true, true);
            }
            catch
            {
                // Reached when one of the calls above throws, for example when CultureInfo rejects
                // the name. The language is then marked unsupported and the "zh-CN" set is loaded
                // instead.
                SupportConfigLanguage = false;
                if (resourceSet == null)
                {
                    resourceSet = currentResourceManager.GetResourceSet(new CultureInfo("zh-CN"), true, false);
                }
            }
            // Only the first set stored for a culture name is kept. GetResourceSetFromLanguage
            // later finds it under the same ConfigLanguage string.
            if (!languageResourceDic.ContainsKey(currentCultureInfo))
            {
                languageResourceDic.Add(currentCultureInfo, resourceSet);
            }
        }

        /// <summary>
        /// 当前语言资源--------------------属性，转换以语言key为key，获取resouceSet值，因为在对象初始化的时候已经放入languageResourceDic
        /// </summary>
        private static ResourceSet currentLanguageResource { get { return GetResourceSetFromLanguage(ConfigLanguage); } }

        /// <summary>
        /// 语言资源对象（属性获取）-------------转换
        /// </summary>
        private static LanguageHelper_ConvertToPackage Instance { get { return GetInstanceFromLanguage(ConfigLanguage); } }
        
        /// <summary>
        /// 根据语言取语言资源---------转换成language做key进行处理
        /// </summary>
        /// <param name="language"></param>
        /// <returns></returns>
        private static ResourceSet GetResourceSetFromLanguage(string language)
        {
            //如果语言资源不存在，返回null
            if (languageResourceDic == null || !languageResourceDic.ContainsKey(language))
            {
                // A language whose helper has not been constructed yet has no entry here.
                return null;
            }
            return languageResourceDic[language];
        }

        /// <summary>
        /// Returns the cached helper for a language, constructing it on first request, which also
        /// fills languageResourceDic. A null or empty language falls back to "zh-CN".
        /// </summary>
        private static LanguageHelper_ConvertToPackage GetInstanceFromLanguage(string language) 
        {
            lock (syncObject) {
                if (language == null || language.Length <= 0)
                {
                    language = "zh-CN";
                }
                if (languageHelperDic == null)
                {
                    languageHelperDic = new Dictionary<string, LanguageHelper_ConvertToPackage>();
                    languageHelperDic.Add(language, new LanguageHelper_ConvertToPackage(language));
                }
                else if (!languageHelperDic.ContainsKey(language))
                {
                    languageHelperDic.Add(language, new LanguageHelper_ConvertToPackage(language));
                }
                return languageHelperDic[language];
            }
        }
        /// <summary>
        /// 配置的语言
        /// </summary>
        private static string _configLanguage = null;


        /// <summary>
        /// 配置的语言，未设置时为中文
        /// </summary>
        public static string ConfigLanguage
        {
            get
            {
                // Because of this default, null or empty assignments read back as "zh-CN".
                if (string.IsNullOrEmpty(_configLanguage))
                {
                    _configLanguage = "zh-CN";
                }
                return _configLanguage;
            }
            set
            {
                _configLanguage = value;
            }
        }
        /// <summary>
        /// 配置的语言是否支持
        /// </summary>
        private bool SupportConfigLanguage { get; set; }
        /// <summary>
        /// 根据key值，在当前语言资源文件中取值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private string GetResourceByKey(string key)
        {
            // Looks up the set for ConfigLanguage rather than this instance's culture. GetString
            // has just built the instance for that language, so the entry is present.
            return currentLanguageResource.GetString(key);
        }
        /// <summary>
        /// 语言对象类的静态方法，取资源文件中key所引用的值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetString(string key)
        {
            // Instance is read first so that the helper and its resource set for the current
            // language exist before GetResourceByKey uses them.
            lock (syncObject)
            {
                if (key != null)
                    return Instance.GetResourceByKey(key);
                else
                    return null;
            }
        }
        /// <summary>
        /// 当前配置的语言是否被软件支持，因为软件不一定支持全球语言，是外部可以调用的方法，外部多语言控制，所以关键信息调用此处，比如产品名称之类
        /// </summary>
        public static bool IsSupportConfigLanguage { get { return LanguageHelper_ConvertToPackage.Instance.SupportConfigLanguage; } }
        /// <summary>
        /// 静态只读属性，当前配置的语言
        /// </summary>
        public static string CurrentConfigLanguage { get { return LanguageHelper_ConvertToPackage.ConfigLanguage; } }
        /// <summary>
        /// 任意取语言信息
        /// </summary>
        /// <param name="key"></param>
        /// <param name="language"></param>
        /// <returns></returns>
        public static string GetStringFromLanguage(string key, string language) 
        {
            lock (syncObject)
            {
                // Saves the configured language so that the finally block can restore it even when
                // the lookup throws. For example, with key "Title" and language "en-US", the
                // setting returns to its prior value after the call.
                string tempLanguage = ConfigLanguage;
                ConfigLanguage = language;
                try
                {
                    return GetString(key);
                }
                finally
                {
                    ConfigLanguage = tempLanguage;
                }
            }
        }
    }
}
