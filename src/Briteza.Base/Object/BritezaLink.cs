namespace Briteza.Base.Object
{
    /// <summary>
    /// A node's relation to its parent, with properties of its own.
    /// </summary>
    public class BritezaLink : BritezaObject
    {
        /// <summary>
        /// The relation's class name.
        /// </summary>
        public string lType { get; set; }
    }
}
