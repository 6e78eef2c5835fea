/*
 * Singleton, created on first access, that looks up localized strings in the
 * GwsInterface.GwsInterfaceRes resources of its own assembly. GetString uses the CultureInfo set
 * on the instance, or the current UI culture when that is null, and never returns null.
 */
using System;
using System.Globalization;
using System.Resources;

namespace Autodesk.Map.IM.GwsInterface.UIRes
{
	/// <summary>
	///一个强类型的资源类，用于查找本地化的字符串等。
	/// </summary>
	internal class ResourceMgr
	{
		protected static ResourceMgr _instance   = null;		//!< 资源管理器的单实例
		protected ResourceManager _pResourceManager;				//!< 资源管理器指针
		protected CultureInfo _pCultureInfo;						//!< CultureInfo指针

		/// <summary>
		/// 返回单实例指针
		/// </summary>
		/// <returns>单实例指针</returns>
		public static ResourceMgr Instance
		{
			get
			{
				if (null == _instance)
				{
					_instance = new ResourceMgr();
				}

				return _instance;
			}
		}

		/// <summary>
		/// 从资源文件中获取字符串
		/// </summary>
		/// <param name="name">字符串标识符</param>
		/// <returns>资源字符串</returns>
		public string GetString(string name)
		{
			string s = null;

			try
			{
				if (null != _pCultureInfo)
				{
					s = _pResourceManager.GetString(name , _pCultureInfo);
				}
				else
				{
					s = _pResourceManager.GetString(name);
				}
			}
			catch (MissingManifestResourceException ex)
			{
				// When the resource set is missing, the exception message is returned as the
				// string instead of the exception propagating.
				s = ex.Message;
			}

			// ResourceManager returns null for an unknown name; this turns it into String.Empty.
			if (null == s)
			{
				s = String.Empty;
			}

			return s;
		}


		/// <summary>
		/// 设置/获取CultureInfo
		/// </summary>
		/// <returns>CultureInfo指针</returns>
		public System.Globalization.CultureInfo CultureInfo
		{
			get
			{
				return _pCultureInfo;
			}

			// Setting null brings back lookups with the current UI culture.
			set
			{
				_pCultureInfo = value;
			}
		}


		/// <summary>
		/// 构造函数
		/// </summary>
		protected ResourceMgr()
		{
			_pCultureInfo = null;
			_pResourceManager = new ResourceManager("GwsInterface.GwsInterfaceRes", GetType().Assembly);
		}
	}
}
