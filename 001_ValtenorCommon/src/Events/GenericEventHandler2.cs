namespace Valtenor.Common.Events {
    /// <summary>
    /// Handler of events carrying two values.
    /// </summary>
    public delegate void GenericEventHandler<T1, T2>(object sender, EventArgs<T1, T2> e);
}
