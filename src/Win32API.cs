using System.Runtime.InteropServices;

namespace Installer
{
    /// <summary>
    /// Windows Installer (msi.dll) 调用
    /// </summary>
    public static class Win32API
    {
        /// <summary>
        /// msi.dll 返回的产品安装状态
        /// </summary>
        public enum INSTALLSTATE
        {
            /// <summary>
            /// 产品已安装
            /// </summary>
            INSTALLSTATE_DEFAULT = 5
        }

        /// <summary>
        /// 查询产品代码对应产品的安装状态
        /// </summary>
        /// <param name="productCode">产品代码, 如 {13A4EE12-23EA-3371-91EE-EFB36DDFFF3E}</param>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        public static extern INSTALLSTATE MsiQueryProductState(string productCode);
    }
}
