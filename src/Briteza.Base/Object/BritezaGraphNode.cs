using System.Collections.Generic;

namespace Briteza.Base.Object
{
    /// <summary>
    /// An entity, its relation to the parent node, and its child nodes in the order they were added.
    /// </summary>
    public class BritezaGraphNode
    {
        public BritezaObject entity { get; set; }
        public BritezaLink relation { get; set; }
        public IList<BritezaGraphNode> children { get; } = new List<BritezaGraphNode>();

        public void AddChildNode(BritezaGraphNode _objChild)
        {
            children.Add(_objChild);
        }
    }
}
