using System;
using System.Reflection;
using System.Windows;
using System.Runtime.InteropServices;

namespace LorsaLor
{
    /// <summary>
    /// Provides access to abstract sensor properties and methods.
    /// </summary>
    /// <remarks>
    /// All the static attributes are handled internally by the class.
    /// </remarks>
    /// <title>Acess to the 3dx sensor properties and methods.</title>
    internal sealed class C3DxSensor : I3DxSensor
    {
        /// <summary>
        /// Translation is refreshed first, then rotation. Both read the COM object held in a static
        /// field, so the most recently constructed sensor is the one read.
        /// </summary>
        public static void UpdateData()
        {
            UpdateVector();
            UpdateAngleAxis();
        }


        /// <summary>
        /// Every accessor is resolved before the handler is registered at the end, because
        /// UpdateData uses them as soon as the driver raises input.
        /// </summary>
        public C3DxSensor(ref object r3DxComSensor_p)
        {
            // Init managed<->unmanaged access
            // Set attributes
            m_oComSensor = r3DxComSensor_p;
            m_tyComSensor = m_oComSensor.GetType();

            // Retrieve SDK Translation vector accessors
            m_miTranslation = m_tyComSensor.GetMethod("get_Translation");
            object oTranslVec = m_miTranslation.Invoke(m_oComSensor, null);
            Type ty = oTranslVec.GetType();
            m_miGetX = ty.GetMethod("get_X");
            m_miGetY = ty.GetMethod("get_Y");
            m_miGetZ = ty.GetMethod("get_Z");

            // Retrieve SDK period accessors
            System.Reflection.MethodInfo miGetPeriod = m_tyComSensor.GetMethod("get_Period");
            // The period is read once here. Period returns this value and events never refresh it.
            m_dPeriod = (double)(miGetPeriod.Invoke(m_oComSensor, null));

            // Retrieve SDK Rotation vector accessors
            m_miRotation = m_tyComSensor.GetMethod("get_Rotation");
            object oRotVec = m_miRotation.Invoke(m_oComSensor, null);
            ty = oRotVec.GetType();
            m_miRotGetX = ty.GetMethod("get_X");
            m_miRotGetY = ty.GetMethod("get_Y");
            m_miRotGetZ = ty.GetMethod("get_Z");
            m_miRotGetAngle = ty.GetMethod("get_Angle");

            // Register event throw reflection
            this.SensorInput += new TDxSensorInputEvent(UpdateData);
        }

        public event TDxSensorInputEvent SensorInput
        {
            add
            {
                try
                {
                    EventInfo oEvent = m_tyComSensor.GetEvent("SensorInput");
                    // The driver's event type is not TDxSensorInputEvent, so a delegate of the
                    // driver's handler type is rebuilt from the same target and method. The
                    // signatures must match. For the static UpdateData, Target is null and a
                    // static delegate results.
                    Delegate DynUpdate = Delegate.CreateDelegate(oEvent.EventHandlerType, value.Target, value.Method);
                    oEvent.AddEventHandler(m_oComSensor/*COM Object*/, DynUpdate);
                }
                catch (Exception e)
                {
                    // A failure is written to the console and swallowed, so the caller sees no
                    // exception and no handler is attached.
                    Console.WriteLine("AddUserEvent failed: {0}", e);
                }
            }
            remove
            {
                try
                {
                    EventInfo oEvent = m_tyComSensor.GetEvent("SensorInput");
                    // Removal only works if the rebuilt delegate has the same target and method as
                    // the one added.
                    Delegate DynUpdate = Delegate.CreateDelegate(oEvent.EventHandlerType, value.Target, value.Method);
                    oEvent.RemoveEventHandler(m_oComSensor/*COM Object*/, DynUpdate);
                }
                catch (Exception e)
                {
                    Console.WriteLine("AddUserEvent failed: {0}", e);
                }
            }
        }

        private static void UpdateVector()
        {
            #region aktiv
            // Each refresh gets a new vector object from the driver and releases its wrapper once
            // the values are read.
            object oTranslVec = m_miTranslation.Invoke(m_oComSensor, null);
            m_TranslVec.X = (double)(m_miGetX.Invoke(oTranslVec, null));
            m_TranslVec.Y = (double)(m_miGetY.Invoke(oTranslVec, null));
            m_TranslVec.Z = (double)(m_miGetZ.Invoke(oTranslVec, null));

            if (System.Runtime.InteropServices.Marshal.ReleaseComObject(oTranslVec) > 0)
            {
                // Since D.NET call AddReff implicitly ...
            }
            #endregion
        }

        private static void UpdateAngleAxis()
        {
            #region aktiv
            object oRotVec = m_miRotation.Invoke(m_oComSensor, null);
            m_AngleAxis.X = (double)(m_miRotGetX.Invoke(oRotVec, null));
            m_AngleAxis.Y = (double)(m_miRotGetY.Invoke(oRotVec, null));
            m_AngleAxis.Z = (double)(m_miRotGetZ.Invoke(oRotVec, null));
            m_AngleAxis.Angle = (double)(m_miRotGetAngle.Invoke(oRotVec, null));

            if (System.Runtime.InteropServices.Marshal.ReleaseComObject(oRotVec) > 0)
            {
                // Since D.NET call AddReff implicitly ...
            }
            #endregion
        }


        private static object m_oComSensor; // Only one sensor intancied at same time
        private readonly Type m_tyComSensor;

        private static MethodInfo m_miTranslation;  // Translation normalized vector
        private static MethodInfo m_miRotation;     // Rotation axis expressed as angle weigthed vector
        private static C3DxVector m_TranslVec;
        private static C3DxRotation m_AngleAxis;

        // Translation and rotation accessors
        private static MethodInfo m_miGetX;
        private static MethodInfo m_miGetY;
        private static MethodInfo m_miGetZ;

        private static MethodInfo m_miRotGetX;
        private static MethodInfo m_miRotGetY;
        private static MethodInfo m_miRotGetZ;
        private static MethodInfo m_miRotGetAngle;

        private readonly double m_dPeriod;

        /// <summary>
        /// Provides access to  the current normalized translation of the sensor cap.
        /// </summary>
        public I3DxVector Translation
        {
            // The current instance is returned and the static field is replaced by a copy. Later
            // refreshes write into the copy, so the returned object stays fixed.
            get { I3DxVector oCopy = m_TranslVec; m_TranslVec = new C3DxVector(ref m_TranslVec); return oCopy; }
        }

        /// <summary>
        /// Provides access to the current rotation of the sensor cap expressed as the angle of rotation and the axis of rotation.
        /// </summary>
        public I3DxRotation Rotation
        {
            // Same snapshot swap as Translation, so a returned rotation never changes after it is
            // handed out.
            get { I3DxRotation oCopy = m_AngleAxis; m_AngleAxis = new C3DxRotation(ref m_AngleAxis); return oCopy; }
        }


        /// <summary>
        /// Device event time. Useful to estimate speed.
        /// </summary>
        public double Period
        {
            get { return m_dPeriod; }
        }


        /// <summary>
        /// Both targets exist before the first UpdateData writes into them.
        /// </summary>
        static C3DxSensor()
        {
            m_TranslVec = new C3DxVector();
            m_AngleAxis = new C3DxRotation();
        }
    };//End C3DxSensor class
}
