namespace System
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// True for null; a boxed empty Nullable is null too.
        /// </summary>
        public static bool IsNull(this object value)
        {
            return value == null;
        }

        /// <summary>
        /// True for any value that is not null.
        /// </summary>
        public static bool IsNotNull(this object value)
        {
            return value != null;
        }

        /// <summary>
        /// Throws the given exception when the value is null.
        /// </summary>
        public static void IsNullThrow(this object value, Exception exception)
        {
            if (value == null)
                throw exception;
        }
    }
}
