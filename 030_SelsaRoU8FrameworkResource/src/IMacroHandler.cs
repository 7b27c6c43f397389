using System.IO;
namespace SelsaRo.U8.Framework.Resource
{
	/// <summary>
	/// 宏处理程序的接口定义，模板服务宏处理的主要接口
	/// This interface declared the main interface of process macro in the template fortmatter servce
	/// 
	/// </summary>
	public interface IMacroHandler
	{
		/// <summary>
		/// 要处理的宏处理函数，该函数用来处理匹配宏的范围
		/// The handler function to process macro, this function is used to process the range which match the macro
		/// </summary>
		/// <param name="curPos">当前的文件处理的游标位置, curPos is the current position where file's process</param>
		/// <returns> 函数处理后需要保存的文件结尾游标，在处理函数中会改变文件处理的当前位置 </returns>
		long MacroProcess(Stream inPut, long curPos);
	}
}
