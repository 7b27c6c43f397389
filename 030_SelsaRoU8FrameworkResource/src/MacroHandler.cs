namespace SelsaRo.U8.Framework.Resource
{
	/// <summary>
	///宏处理技术时，宏处理的函数代理
	/// </summary>
	public delegate string MacroHandler(string inputTxt);
}
