/*
 * Stores an int in encoded form: each instance keeps a random salt, the encoded value and a hash.
 * All encoding, decoding and checking is done by functions imported from the native welvabex
 * library. Reads through v decode on every access, and writes re-encode with the instance's own
 * salt. Implicit conversions plus the arithmetic and comparison operators let it stand in for an
 * int. Every arithmetic result is a new instance with a fresh salt.
 */
using System.Runtime.InteropServices;

namespace welvabex {

    /// <summary>
    /// 自动加密的int变量。
    /// 本变量有隐式类型转换声明，用法和int一致。
    /// </summary>
    public struct EntryptInt
    {
        /// <summary>
        /// 随机数
        /// </summary>
        private int mRandom;

        /// <summary>
        /// 加密后的值
        /// </summary>
        private int mEncryptInt;

        /// <summary>
        /// 加密后的值的哈希值
        /// </summary>
        private int mHash;

        // ------ 外部函数声明 ------

        [DllImport(LyUtils.WELVABEX_LIB)]
        extern internal static void Welvabex_EntryptInt_encryptValue(int value, int random, ref int encryptInt, ref int hash);

        [DllImport(LyUtils.WELVABEX_LIB)]
        extern internal static void Welvabex_EntryptInt_decryptValue(int encryptInt, int random, int hash, ref int value);

        [DllImport(LyUtils.WELVABEX_LIB)]
        extern internal static int Welvabex_EntryptInt_computeHash(int encryptInt, int random);

        [DllImport(LyUtils.WELVABEX_LIB)]
        extern internal static bool Welvabex_EntryptInt_verify(int encryptInt, int random, int hash);

        /// <summary>
        /// 构造函数，初始化加密变量。
        /// </summary>
        /// <param name="value">变量初始值</param>
        public EntryptInt(int value = 0) {
            // Next(1, 1000) yields a salt from 1 to 999. Writing new EntryptInt() with no
            // argument, or leaving the struct at its default (array elements, unassigned fields),
            // skips this constructor and leaves all three fields at zero.
            mRandom = new System.Random().Next(1, 1000);
            mEncryptInt = 0;
            mHash = 0;
            // setValue writes mEncryptInt and mHash through ref, and a struct constructor may call
            // an instance method only after every field is assigned, hence the zeroing just above.
            setValue(value);
        }

        /// <summary>
        /// 加密int变量。
        /// 可直接赋值或将本变量作为int变量使用。
        /// </summary>
        /// <value>变量值</value>
        public int v
        {
            get
            {
                return getValue();
            }
            set
            {
                setValue(value);
            }
        }

        /// <summary>
        /// 自检加密变量是否出错。
        /// </summary>
        /// <returns>变量正常返回true，变量出错返回false。</returns>
        public bool verify()
        {
            // Checks the stored encoded value and hash against each other natively without
            // decoding, and changes no state.
            return Welvabex_EntryptInt_verify(mEncryptInt, mRandom, mHash);
        }

        /// <summary>
        /// 得到加密变量的值。
        /// </summary>
        /// <returns>变量值</returns>
        private int getValue()
        {
            int ret = 0;
            // The decoder also receives the hash; its result for a mismatched triple is decided
            // natively.
            Welvabex_EntryptInt_decryptValue(mEncryptInt, mRandom, mHash, ref ret);
            return ret;
        }

        /// <summary>
        /// 设置加密变量的值。
        /// </summary>
        private void setValue(int value)
        {
            Welvabex_EntryptInt_encryptValue(value, mRandom, ref mEncryptInt, ref mHash);
        }

        // --- 运算符重载 ---

        /// <summary>
        /// int -> EntryptInt类型转换
        /// </summary>
        public static implicit operator EntryptInt(int value)
        {
            return new EntryptInt(value);
        }

        /// <summary>
        /// EntryptInt -> int类型转换
        /// </summary>
        public static implicit operator int(EntryptInt value)
        {
            return value.v;
        }

        // ++ -- 运算符

        public static EntryptInt operator ++(EntryptInt input) {
            // The operator works on a copy of the struct; the re-encoded copy keeps the same salt,
            // and the compiler assigns it back to the variable for x++ or --x.
            input.setValue(input.v + 1);
            return input;
        }

        public static EntryptInt operator --(EntryptInt input) {
            input.setValue(input.v - 1);
            return input;
        }

        // EntryptInt与int混合运算

        public static EntryptInt operator +(EntryptInt a, EntryptInt b) {
            return new EntryptInt(a.v + b.v);
        }

        public static EntryptInt operator -(EntryptInt a, EntryptInt b) {
            return new EntryptInt(a.v - b.v);
        }

        public static EntryptInt operator *(EntryptInt a, EntryptInt b) {
            return new EntryptInt(a.v * b.v);
        }

        public static EntryptInt operator /(EntryptInt a, EntryptInt b) {
            // Integer division: 7 / 2 gives 3, and a zero divisor throws DivideByZeroException;
            // overflow in these operators wraps as plain int arithmetic does.
            return new EntryptInt(a.v / b.v);
        }

        public static EntryptInt operator +(EntryptInt a, int b) {
            return new EntryptInt(a.v + b);
        }

        public static EntryptInt operator -(EntryptInt a, int b) {
            return new EntryptInt(a.v - b);
        }

        public static EntryptInt operator *(EntryptInt a, int b) {
            return new EntryptInt(a.v * b);
        }

        public static EntryptInt operator /(EntryptInt a, int b) {
            return new EntryptInt(a.v / b);
        }

        public static EntryptInt operator +(int a, EntryptInt b) {
            return new EntryptInt(a + b.v);
        }

        public static EntryptInt operator -(int a, EntryptInt b) {
            return new EntryptInt(a - b.v);
        }

        public static EntryptInt operator *(int a, EntryptInt b) {
            return new EntryptInt(a * b.v);
        }

        public static EntryptInt operator /(int a, EntryptInt b) {
            return new EntryptInt(a / b.v);
        }

        /// <summary>
        /// EntryptInt与float混合运算
        /// </summary>
        public static int operator *(EntryptInt a, float b) {
            // The product is computed as a float and then truncated toward zero, so 7 * 0.5f gives
            // 3 and -7 * 0.5f gives -3; the result is a plain int, not an EntryptInt.
            return (int)(a.v * b);
        }

        // 比较运算符

        public static bool operator <(EntryptInt a, EntryptInt b) {
            return a.v < b.v;
        }

        public static bool operator <=(EntryptInt a, EntryptInt b) {
            return a.v <= b.v;
        }

        public static bool operator >(EntryptInt a, EntryptInt b) {
            return a.v > b.v;
        }

        public static bool operator >=(EntryptInt a, EntryptInt b) {
            return a.v >= b.v;
        }

        public static bool operator <(EntryptInt a, int b) {
            return a.v < b;
        }

        public static bool operator <=(EntryptInt a, int b) {
            return a.v <= b;
        }

        public static bool operator >(EntryptInt a, int b) {
            return a.v > b;
        }

        public static bool operator >=(EntryptInt a, int b) {
            return a.v >= b;
        }

        // 判等运算符

        public override bool Equals(object o) {
            // Equality, hashing and ToString all use the decoded value, so two instances with
            // different salts but the same value are equal and hash alike.
            if (o is EntryptInt) {
                EntryptInt t = (EntryptInt)o;
                return v == t.v;
            } else {
                return false;
            }
        }

        public bool Equals(EntryptInt b) {
            if (Equals(b, null))
                return false;
            else
                return v == b.v;
        }

        public override int GetHashCode() {
            return v.GetHashCode();
        }

        // ToString

        public override string ToString() {
            return v.ToString();
        }

        public string ToString(string format)
        {
            return v.ToString(format);
        }
    }

}
