using Proper = Autodesk.Map.IM.Modules.Survey.Import.RO.Properties;
using System;

namespace Autodesk.Map.IM.Modules.Survey.Import.RO.Exceptions
{
    /// <summary>
    /// This is a RO import exception type.
    /// </summary>
    public abstract class ROImportException : Autodesk.Map.IM.Exception.IndustryModelException
    {
        /// <summary>
        /// This implements a default constructor for ROImportException class.
        /// </summary>
        public ROImportException()
        {
        }

        /// <summary>
        /// This is a custom ROImportException constructor.
        /// </summary>
        ///<param name="message">String message which contains information about the exception.</param>
        ///<param name="innerException">The exception to be warped.</param>
        public ROImportException(string message, System.Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// This is a custom ROImportException constructor.
        /// </summary>
        ///<param name="message">String message which contains information about the exception.</param>
        ///<param name="innerException">The exception to be warped.</param>
        ///<param name="parameters">Paramaters which are needed for the message.</param>
        public ROImportException(string message, System.Exception innerException, params string[] parameters) : base(message, innerException, parameters)
        {
        }

        /// <summary>
        /// This is a custom ROImportException constructor.
        /// </summary>
        ///<param name="message">String message which contains information about the exception.</param>
        ///<param name="parameters">Paramaters which are needed for the message.</param>
        public ROImportException(string message, params string[] parameters) : base(message, parameters)
        {
        }

        /// <summary>
        /// This is a custom ROImportException constructor.
        /// </summary>
        ///<param name="message">String message which contains information about the exception.</param>
        public ROImportException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// This is an exception for message count beyond it's threshold.
    /// </summary>
    public class MessageException : Exceptions.ROImportException
    {
        /// <summary>
        /// 此方法实现MessageException的构造函数。
        /// </summary>
        public MessageException() : base(Proper.Resources.ExceptionMessagesBeyondThreshold)
        {
        }

        /// <summary>
        /// 此方法实施 MessageException 的自定义构造函数。
        /// </summary>
        /// <param name="threshold">
        /// 阈值。
        /// </param>
        public MessageException(long threshold) : base(Proper.Resources.ExceptionMessagesBeyondThreshold0, threshold.ToString())
        {
        }
    }

    /// <summary>
    /// This exception is thrown when a RO40 file format is not complied.
    /// </summary>
    public class ROFormatException : ROImportException
    {
        /// <summary>
        /// This method implements a default constructor for ImportROFormatException.
        /// </summary>
        public ROFormatException()
            : base(Proper.Resources.ExceptionROFormatUnexpected)
        {
        }

        /// <summary>
        /// 此方法实施 ROFormatException 的自定义构造函数。
        /// </summary>
        /// <param name="message">
        /// 异常数据
        /// </param>
        /// <param name="errorLine">
        /// 错误条目的行数
        /// </param>
        public ROFormatException(string message, int errorLine)
            : base(message, errorLine.ToString())
        {
        }

        /// <summary>
        /// 此方法实施 ROFormatException 的自定义构造函数。
        /// </summary>
        /// <param name="message">
        /// 异常情形
        /// </param>
        /// <param name="parameters">
        /// 异常消息的参数
        /// </param>
        public ROFormatException(string message, params string[] parameters)
            : base(message, parameters)
        {
        }

        /// <summary>
        /// 此方法实施 ROFormatException 的自定义构造函数。
        /// </summary>
        /// <param name="message">
        /// 异常数据
        /// </param>
        /// <param name="word">
        /// 位置中的数据参数
        /// </param>
        /// <param name="line">
        /// 行数的数据参数
        /// </param>
        /// <param name="position">
        /// 位置中的行数的数据参数
        /// </param>
        public ROFormatException(string message, string word, int line, int position)
            : base(message, word, line.ToString(), position.ToString())
        {
        }

        /// <summary>
        /// 此方法实施 ROFormatException 的自定义构造函数。
        /// </summary>
        /// <param name="message">
        /// 异常数据
        /// </param>
        /// <param name="word">
        /// 位置中的数据参数
        /// </param>
        /// <param name="line">
        /// 行数的数据参数
        /// </param>
        /// <param name="position">行数数据参数的位置。</param>
        public ROFormatException(string message, string word, int line, int position, int endPosition)
            : base(message, word, line.ToString(), position.ToString(), endPosition.ToString())
        {
        }

        /// <summary>
        /// 此方法实施 ROFormatException 的自定义构造函数。
        /// </summary>
        /// <param name="message">
        /// 异常数据
        /// </param>
        /// <param name="innerException">
        /// innerException 的例外
        /// </param>
        public ROFormatException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// 此异常在读取时发生线问题。
    /// </summary>
    public class ROLineException : ROImportException
    {
        /// <summary>
        /// 这个方法实现了ROLineException.的默认构造函数。
        /// </summary>
        public ROLineException()
            : base()
        {
        }

        /// <summary>
        /// 此方法实施 ROLineException 的自定义构造函数。
        /// </summary>
        /// <param name="message">
        /// 异常数据
        /// </param>
        /// <param name="errorLine">
        /// 错误条目的行数
        /// </param>
        public ROLineException(string message, int errorLine)
            : base(message, errorLine.ToString())
        {
        }

        /// <summary>
        /// 此方法实施 ROLineException 的自定义构造函数。
        /// </summary>
        /// <param name="message">
        /// 异常情形
        /// </param>
        /// <param name="parameters">
        /// 异常消息的参数
        /// </param>
        public ROLineException(string message, params string[] parameters)
            : base(message, parameters)
        {
        }

        /// <summary>
        /// 此方法实施 ROLineException 的自定义构造函数。
        /// </summary>
        /// <param name="message">
        /// 异常数据
        /// </param>
        /// <param name="code">
        /// 异常代码
        /// </param>
        /// <param name="line">
        /// 线路异常数据
        /// </param>
        public ROLineException(string message, string code, int line)
            : base(message, code, line.ToString())
        {
        }

        /// <summary>
        /// 此方法实施 ROLineException 的自定义构造函数。
        /// </summary>
        /// <param name="message">
        /// 异常数据
        /// </param>
        /// <param name="errorLine">
        /// 错误条目的行数
        /// </param>
        /// <param name="innerException">
        /// innerException 的例外
        /// </param>
        public ROLineException(string message, int errorLine, System.Exception innerException)
            : base(message, innerException, errorLine.ToString())
        {
        }
    }
}
