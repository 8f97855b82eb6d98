/*
 * Implemented by WSingleton and WMonoSingleton. WSingletonCreator calls OnSingletonInit once on
 * the object it hands out, so a singleton can set itself up there.
 */
namespace EvriDor
{
    public interface ISingleton
    {
        /// <summary>
        /// 单例初始化
        /// </summary>
        void OnSingletonInit();
    }
}
