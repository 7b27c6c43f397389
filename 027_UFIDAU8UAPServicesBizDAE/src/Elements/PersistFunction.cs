namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    /// <summary>
    /// 持久化函数，这里主要提供了持久化对象有关的函数
    /// </summary>
    public class PersistFunction:Function
    {
        /// <summary>
        /// Persistfunction的构造函数
        /// </summary>
        public PersistFunction():base()
        { }
    }
}
