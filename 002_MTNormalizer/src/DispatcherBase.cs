namespace MT_Normalizer
{
    /// <summary>
    /// Subclasses map any number of untyped arguments to one result whose type the caller picks
    /// through T, so argument count and types are checked only at run time.
    /// </summary>
    public abstract class DispatcherBase
    {
        #region Methods

        /// <summary>
        /// When implemented, performs N -> 1 method invocation.
        /// </summary>
        /// <param name="parameters">Parameter values.</param>
        /// <typeparam name="T">Result type.</typeparam>
        /// <returns>Method execution result.</returns>
        public abstract T Run<T>(params object[] parameters);

        #endregion
    }
}
