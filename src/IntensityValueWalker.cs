/*
 * Walks a binary tree of IntensityValue nodes level by level, starting from a root built with 128
 * and 1 and no parent. Each MoveNext steps to the next node at the same depth, ChildA side before
 * ChildB side, and after a depth's last node drops to the first node of the next depth.
 */
namespace WpfLindenmayerSystemCS
{
    public class IntensityValueWalker
    {
        IntensityValue m_Current;

        public IntensityValueWalker()
        {
            this.Current = new IntensityValue(null, 128, 1);
        }
        public IntensityValue Current
        {
            get { return m_Current; }
            set { m_Current = value; }
        }

        /// <summary>
        /// Moves the current node to the next node, provided there is one.
        /// </summary>
        public void MoveNext()
        {
            if (this.Current.Parent == null)
            {
                this.Current = this.Current.ChildA;
            }
            else
            {
                if (object.ReferenceEquals(this.Current.Parent.ChildA, this.Current))
                {
                    this.Current = this.Current.Parent.ChildB;
                }
                else
                {
                    // Climbs while the node is a ChildB, counting levels; e.g. from a ChildB at
                    // depth 2 whose parent is a ChildA, depthOfB stays 1, the walker crosses to
                    // that parent's sibling and descends one ChildA back to depth 2.
                    int depthOfB = 1;
                    this.Current = this.Current.Parent;
                    while (this.Current.Parent != null && object.ReferenceEquals(this.Current, this.Current.Parent.ChildB))
                    {
                        this.Current = this.Current.Parent;
                        depthOfB++;
                    }
                    if (this.Current.Parent != null)
                    {
                        this.Current = this.Current.Parent.ChildB;
                    }
                    else
                    {
                        // Last B branch is on the root node.
                        depthOfB++;
                    }

                    for (int depthRemaining = 0; depthRemaining <= depthOfB - 1; depthRemaining++)
                    {
                        this.Current = this.Current.ChildA;
                    }
                }
            }
        }
    }
}
