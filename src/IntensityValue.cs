namespace WpfLindenmayerSystemCS
{
    /// <summary>
    /// A node in the tree of colour intensities. A node at level L has ChildA at
    /// Value + (64 >> (L - 1)) and ChildB at Value - (64 >> (L - 1)), so the root 128 has the
    /// children 192 and 64. Each child is made on its first read and then kept, so every read
    /// returns the same node.
    /// </summary>
    public class IntensityValue
    {
        IntensityValue m_Parent;
        IntensityValue m_ChildA;
        IntensityValue m_ChildB;
        int m_Value;
        int m_Level;

        public IntensityValue(IntensityValue parent, int value, int level)
        {
            this.Parent = parent;
            this.Value = value;
            m_Level = level;
        }
        public IntensityValue Parent
        {
            get { return m_Parent; }
            set { m_Parent = value; }
        }
        public int Value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }
        public IntensityValue ChildA
        {
            get
            {
                if (m_ChildA == null)
                {
                    m_ChildA = new IntensityValue(this, this.Value + (64 >> (m_Level - 1)), m_Level + 1);
                }
                return m_ChildA;
            }
        }
        public IntensityValue ChildB
        {
            get
            {
                if (m_ChildB == null)
                {
                    m_ChildB = new IntensityValue(this, this.Value - (64 >> (m_Level - 1)), m_Level + 1);
                }
                return m_ChildB;
            }
        }
    }
}
