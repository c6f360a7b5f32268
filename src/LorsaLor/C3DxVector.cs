namespace LorsaLor
{
    /// <summary>
    /// Translation of the sensor cap.
    /// </summary>
    internal sealed class C3DxVector : I3DxVector
    {
        /// <summary>
        /// Copies all three fields, like the copy constructor of C3DxRotation.
        /// </summary>
        public C3DxVector(ref C3DxVector rCopy_p)
        {
            m_dX = rCopy_p.m_dX;
            m_dY = rCopy_p.m_dY;
            m_dZ = rCopy_p.m_dZ;
        }

        public C3DxVector()
        {
            m_dX = 0;
            m_dY = 0;
            m_dZ = 0;
        }

        public double X
        {
            get { return m_dX; }
            set { m_dX = value; }
        }

        public double Y
        {
            get { return m_dY; }
            set { m_dY = value; }
        }

        public double Z
        {
            get { return m_dZ; }
            set { m_dZ = value; }
        }

        private double m_dX;
        private double m_dY;
        private double m_dZ;
    }
}
