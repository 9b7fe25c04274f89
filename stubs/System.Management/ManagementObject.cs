// 替代实现（stand-in）：Linux 上没有 WMI。此文件代替框架 System.Management 中程序用到的
// ManagementObject 与 ManagementObjectCollection：一个 WMI 对象的属性按名称读取（不区分大小写，
// 与 WMI 相同），查询结果可以用 foreach 遍历。
using System.Collections;
using System.Collections.Generic;

namespace System.Management
{
    /// <summary>
    /// 一个 WMI 对象（一个进程或一个服务）
    /// </summary>
    public class ManagementObject
    {
        #region 私有变量声明
        private Dictionary<string, object> hProperties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        #endregion

        internal ManagementObject() { }

        #region 公共属性设置
        /// <summary>
        /// 按名称读取属性值；无法读取的值为 null
        /// </summary>
        public object this[string propertyName]
        {
            // A name that was never set throws KeyNotFoundException in this stub, unlike
            // System.Management, which throws ManagementException for a property the object lacks.
            get { return hProperties[propertyName]; }
            internal set { hProperties[propertyName] = value; }
        }
        #endregion
    }

    /// <summary>
    /// ManagementObjectSearcher.Get() 返回的对象集合
    /// </summary>
    public class ManagementObjectCollection : IEnumerable<ManagementObject>
    {
        #region 私有变量声明
        private List<ManagementObject> hObjects = null;
        #endregion

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            hObjects = objects;
        }

        #region 方法
        public IEnumerator<ManagementObject> GetEnumerator()
        {
            return hObjects.GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return hObjects.GetEnumerator();
        }
        #endregion
    }
}
