// 替代实现（stand-in）：Linux 上没有 WMI。此文件代替框架 System.Management 中程序用到的 SelectQuery，
// 只保存 WQL 查询字符串，交给 ManagementObjectSearcher 解析。
namespace System.Management
{
    /// <summary>
    /// WQL 的 SELECT 查询
    /// </summary>
    public class SelectQuery
    {
        #region 私有变量声明
        private string hQueryString = string.Empty;
        #endregion

        public SelectQuery(string queryString)
        {
            hQueryString = queryString;
        }

        #region 公共属性设置
        /// <summary>
        /// 查询字符串
        /// </summary>
        public string QueryString
        {
            get { return hQueryString; }
        }
        #endregion
    }
}
