/*
 * Stores a rotation as axis components X, Y, Z and an angle, all plain mutable doubles. Scalar
 * multiplication, in either operand order, returns a new instance with only the angle scaled, so
 * the original operand is never changed.
 */
namespace LorsaLor
{
    /// <summary>
    /// Rotation of the sensor cap expressed as an axis and an angle.
    /// </summary>
    internal sealed class C3DxRotation : I3DxRotation
    {
        /// <summary>
        /// The ref parameters are only read, and their values are copied, so later changes to the
        /// caller's variables do not reach this instance.
        /// </summary>
        public C3DxRotation(ref double dX_p, ref double dY_p, ref double dZ_p, ref double dAngle_p)
        {
            m_dX = dX_p;
            m_dY = dY_p;
            m_dZ = dZ_p;
            m_dAng = dAngle_p;
        }

        /// <summary>
        /// Copies all four fields into an independent instance; a null argument throws.
        /// </summary>
        public C3DxRotation(ref C3DxRotation rCopy_p)
        {
            m_dX = rCopy_p.m_dX;
            m_dY = rCopy_p.m_dY;
            m_dZ = rCopy_p.m_dZ;
            m_dAng = rCopy_p.m_dAng;
        }

        public C3DxRotation()
        {
            m_dX = 0;
            m_dY = 0;
            m_dZ = 0;
            m_dAng = 0;
        }
        #region X
        public double X
        {
            get { return m_dX; }
            set { m_dX = value; }
        }
        #endregion
        #region Y
        public double Y
        {
            get { return m_dY; }
            set { m_dY = value; }
        }
        #endregion
        #region Z
        public double Z
        {
            get { return m_dZ; }
            set { m_dZ = value; }
        }
        #endregion
        #region Angle
        public double Angle
        {
            get { return m_dAng; }
            set { m_dAng = value; }
        }
        #endregion
        #region Mutliplier
        /// <summary>
        /// Works on a copy and scales only the angle: axis (0, 0, 1) with angle 0.5, times 2, gives
        /// the same axis with angle 1.0.
        /// </summary>
        public static C3DxRotation operator *(C3DxRotation oAngleAxis_p, double dScalar_p)
        {
            C3DxRotation oAngleAxisScaled = new C3DxRotation(ref oAngleAxis_p);
            oAngleAxisScaled.m_dAng *= dScalar_p;
            return oAngleAxisScaled;
        }
        public static C3DxRotation operator *(double dScalar_p, C3DxRotation oAngleAxis_p)
        {
            return oAngleAxis_p * dScalar_p;
        }
        #endregion

        private double m_dX;
        private double m_dY;
        private double m_dZ;
        private double m_dAng;


    };
}
