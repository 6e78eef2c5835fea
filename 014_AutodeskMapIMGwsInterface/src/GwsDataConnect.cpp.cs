/*
 * Produces names that are not yet in use and carries layer-file event data. The list-based
 * GenerateUniqueName tries prefix_1, prefix_2 and so on, then random suffixes. The string-based
 * overload first turns invalid file-name characters in the prefix into underscores, then checks
 * candidates against Names. GwsDisplayModelEventArgs holds a file name, a resource id and a
 * resource name, all set once at construction.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Autodesk.Map.IM.GwsInterface
{
  internal partial class GwsDataConnectHelper
  {
    public static string k_strRememberPasswordParamKey = "@RememberPassword";

    public static string RememberPasswordParamKey
    {
      get
      {
        return k_strRememberPasswordParamKey;
      }
    }

    /// <summary>
    /// Returns null when nameSet is null or no free name turns up. Example: with prefix "Layer" and
    /// nameSet {"Layer_1","Layer_2"}, the loop rejects Layer_1 and Layer_2 and returns Layer_3.
    /// </summary>
    public static string GenerateUniqueName(IList<string> nameSet, string strPrefix)
    {
      if (null == nameSet)
      {
        return null;
      }

      string strName;
      int n = 1;
      int nTry = 0;
      do
      {
        strName = String.Format("{0}_{1:D}", strPrefix, n++);
        if (!nameSet.Contains(strName))
        {
          break;
        }
        ++nTry;
      }
      while (nTry < 10000);	// 最大试验次数

      // Reached only when all 10000 sequential candidates, prefix_1 through prefix_10000, are
      // taken; up to 100 random non-negative suffixes are then tried.
      if (nameSet.Contains(strName))	// 默认名称重复, 通过随机数来产生不重复的名称
      {
        // The seed is the current millisecond, from 0 to 999.
        Random random = new Random(DateTime.Now.Millisecond);
        nTry = 0;

        do
        {
            strName = String.Format("{0}_{1:D}", strPrefix, random.Next());
            if (!nameSet.Contains(strName))
            {
                break;
            }
            ++nTry;
        }
        while (nTry < 100);	// 最大试验次数
      }

      // 如果仍未找到唯一的名称，返回null
      if (nameSet.Contains(strName))
      {
        // Reached only when every random attempt also collided.
        strName = null;
      }

      return strName;
    }

    /// 产生不重复的名称，可以通过参数strPrefix指定名称的前缀。
    /// @param 字符串前缀。
    /// @return 不重复的名称, 没有找到则返回null。
    public static string GenerateUniqueName(string strPrefix)
    {
      // 去掉文件名中的无效字符;
      char[] pInvalid = Path.GetInvalidFileNameChars();
      for (int i = 0; i < pInvalid.Length; i++)
      {
        char ch = pInvalid[i];
        // For example, "a/b" becomes "a_b", since '/' is an invalid file-name character.
        strPrefix = strPrefix.Replace(ch, '_');
      }

      // A null list from Names ends the search with null before any candidate is built.
      IList<string> fileNames = Names;
      if (null == fileNames)
      {
        return null;
      }
      return GenerateUniqueName(fileNames, strPrefix);
    }

		/// <summary>
		/// 构建函数
		/// </summary>
		private GwsDataConnectHelper(){}
  }

  /// <summary>
  /// EventArgs to use for GwsDisplayModelHelper.LayerFileDropped events.
  /// </summary>
  public class GwsDisplayModelEventArgs : System.EventArgs
  {
      private string fileName;
      private string resourceId;
      private string resourceName;

      internal GwsDisplayModelEventArgs(string fileName, string resourceId, string resourceName)
      {
        this.CtorInit(fileName, resourceId, resourceName);
      }

      /// <summary>
      /// The resource name becomes String.Empty in this form.
      /// </summary>
      internal GwsDisplayModelEventArgs(string fileName, string resourceId)
      {
        this.CtorInit(fileName, resourceId, String.Empty);
      }

      ///<summary>
      /// Gets the fileName of the layer file which has been dropped or modified.
      ///</summary>
      public string FileName
      {
        get
        {
          return fileName;
        }
      }

      /// <summary>
      /// Gets the resource id of the layer.
      /// </summary>
      public string ResourceId
      {
        get
        {
          return resourceId;
        }
      }

        /// <summary>
        /// Gets the resource name of the input resource id from ResourceId.
        /// </summary>
      public string ResourceName
        {
        get
      {
                return resourceName;
            }
        }

    private void CtorInit (string fileName, string resourceId, string resourceName)
    {
      this.fileName = fileName;
      this.resourceId = resourceId;
      this.resourceName = resourceName;
    }
  }
}
