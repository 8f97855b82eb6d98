/*
 * Static facade over native key-value storage: every method forwards its arguments unchanged to
 * the matching GamePreferences_c function and keeps no state of its own. Setters and deleteKey
 * save at once when flush is true. For a batch of writes, pass false and then call flush() once to
 * save them together.
 */
namespace welvabex
{
    /// <summary>
    /// 数据持久化。API和PlayerPrefs类似。
    /// </summary>
    public class GamePreferences
    {

        // ------ 公开型函数 ------

        /// <summary>
        /// 返回指定键的int类型数据。
        /// </summary>
        /// <param name="key">数据的键</param>
        /// <param name="defaultValue">如果键不存在，返回的默认值。</param>
        /// <returns>数据的int值，测试失败返回0。</returns>
        public static int getInt(string key, int defaultValue = 0)
        {
            // The default is passed through to the native call, which decides what a missing key
            // yields.
            return GamePreferences_c.Welvabex_GamePreferences_getInt(key, defaultValue);
        }

        /// <summary>
        /// 设置指定键的int类型数据。
        /// </summary>
        /// <param name="key">数据的键</param>
        /// <param name="value">数据的值</param>
        /// <param name="flush">是否立刻保存到文件。调用flush()性能开销很高，可以设为false，然后分批一次性写入。</param>
        public static void setInt(string key, int value, bool flush=true)
        {
            GamePreferences_c.Welvabex_GamePreferences_setInt(key, value, flush);
        }

        /// <summary>
        /// 返回指定键的float类型数据。
        /// </summary>
        /// <param name="key">数据的键</param>
        /// <param name="defaultValue">如果键不存在，返回的默认值。</param>
        /// <returns>数据的float值</returns>
        public static float getFloat(string key, float defaultValue = 0.0f)
        {
            return GamePreferences_c.Welvabex_GamePreferences_getFloat(key, defaultValue);
        }

        /// <summary>
        /// 设置指定键的float类型数据。
        /// </summary>
        /// <param name="key">数据的键</param>
        /// <param name="value">数据的值</param>
        /// <param name="flush">是否立刻保存到文件。调用flush()性能开销很高，可以设为false，然后分批一次性写入。</param>
        public static void setFloat(string key, float value, bool flush=true)
        {
            GamePreferences_c.Welvabex_GamePreferences_setFloat(key, value, flush);
        }

        /// <summary>
        /// 返回指定键的字符串类型数据。
        /// </summary>
        /// <param name="key">数据的键</param>
        /// <param name="defaultValue">如果键不存在，返回的默认值。</param>
        /// <returns>数据的字符串值</returns>
        public static string getString(string key, string defaultValue = "")
        {
            // The string comes back through the LyUtils.createStringDelegate callback; unlike the
            // rank and ad wrappers, no fixed-capacity StringBuilder is used here.
            return GamePreferences_c.Welvabex_GamePreferences_getString(key, defaultValue, LyUtils.createStringDelegate);
        }

        /// <summary>
        /// 设置指定键的字符串类型数据。
        /// </summary>
        /// <param name="key">数据的键</param>
        /// <param name="value">数据的值</param>
        /// <param name="flush">是否立刻保存到文件。调用flush()性能开销很高，可以设为false，然后分批一次性写入。</param>
        public static void setString(string key, string value, bool flush=true)
        {
            GamePreferences_c.Welvabex_GamePreferences_setString(key, value, flush);
        }

        /// <summary>
        /// 将字典数据写入本地文件。请酌情使用，避免频繁调用。
        /// </summary>
        public static void flush()
        {
            // Call once after a batch of writes made with flush set to false, rather than after
            // each one.
            GamePreferences_c.Welvabex_GamePreferences_flush();
        }

        /// <summary>
        /// 检测持久化字典中是否包含指定键。
        /// </summary>
        /// <param name="key">数据的键</param>
        /// <returns>如果包含返回true，不包含返回false。</returns>
        public static bool hasKey(string key)
        {
            // Lets callers tell a stored value equal to the default apart from a missing key,
            // which the getters cannot do.
            return GamePreferences_c.Welvabex_GamePreferences_hasKey(key);
        }

        /// <summary>
        /// 删除持久化字典中的某个键值对。
        /// </summary>
        /// <param name="key">数据的键</param>
        /// <param name="flush">是否立刻保存到文件。</param>
        public static void deleteKey(string key, bool flush=true)
        {
            // With flush false, the deletion waits for the next flush() like a deferred write.
            GamePreferences_c.Welvabex_GamePreferences_deleteKey(key, flush);
        }

    }
}
