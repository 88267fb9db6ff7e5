using System;
using System.Runtime.InteropServices;
using System.Security.Principal;
using FPManager.View;
using winbiowrapper.Types;

namespace winbioclasses
{
    /// <summary>
    /// The biometric work of the views: sensors, the current user's enrolled fingers, template
    /// removal, the stored sign-in credential and the sensor's vendor controls. Finger numbers 1 to
    /// 10 are the checkbox Tags: 1 left little to 5 left thumb, 6 right thumb to 10 right little.
    /// </summary>
    public static class Functions
    {
        /// <summary>
        /// Vendor control codes of the sensor adapter, sent with WinBioControlUnit to the sensor
        /// component, and the values they carry.
        /// </summary>
        public const uint IOCTL_BIOMETRIC_OBNEREX_GET_FINGER_STATE = 0x00442004;
        public const uint IOCTL_BIOMETRIC_OBNEREX_SET_LED_STATE = 0x00442008;
        public const uint VFM_EVENT_FP_STATUS_NONE = 0;
        public const uint HP_SENSOR_LED_STATE_IDLE = 0;
        public const uint HP_SENSOR_LED_STATE_ACTIVE = 1;

        private const uint WINBIO_CAPABILITY_SECURE_SENSOR = 0x00000100;
        private const int SECURITY_MAX_SID_SIZE = 68;

        /// <summary>
        /// The first fingerprint unit, as NumberofSensors last found it.
        /// </summary>
        public static uint unitid_global = 0;
        public static bool isTouchSensor = false;
        public static bool isSecureSensor = false;

        /// <summary>
        /// Set by the enrollment workers when opening a session fails because biometrics are
        /// turned off.
        /// </summary>
        public static bool gbiometrics_disabled = false;

        /// <summary>
        /// Set by DeleteTemplate when it removed the user's last finger, and with it the stored
        /// credential. The views reset it on load.
        /// </summary>
        public static bool delete_template = false;

        [DllImport("credui.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool CredPackAuthenticationBuffer(int flags, string userName, string password,
            IntPtr packedCredentials, ref int packedCredentialsSize);

        /// <summary>
        /// Counts the fingerprint units and records the first one's id, and whether it is a touch
        /// sensor and a secure sensor. Returns 0 when the units cannot be listed.
        /// </summary>
        public static int NumberofSensors()
        {
            IntPtr unitSchemaArray;
            IntPtr unitCount;
            int sensors = 0;

            if (WinBioAPIS.WinBioEnumBiometricUnits(WINBIO_BIOMETRIC_TYPE.WINBIO_TYPE_FINGERPRINT, out unitSchemaArray, out unitCount) == 0)
            {
                sensors = (int)unitCount;
                if (sensors > 0)
                {
                    WINBIO_UNIT_SCHEMA unit = (WINBIO_UNIT_SCHEMA)Marshal.PtrToStructure(unitSchemaArray, typeof(WINBIO_UNIT_SCHEMA));
                    unitid_global = unit.UnitId;
                    isTouchSensor = unit.SensorSubType == WINBIO_BIOMETRIC_SENSOR_SUBTYPE.WINBIO_FP_SENSOR_SUBTYPE_TOUCH;
                    isSecureSensor = (unit.Capabilities & WINBIO_CAPABILITY_SECURE_SENSOR) != 0;
                }
                WinBioAPIS.WinBioFree(unitSchemaArray);
            }
            return sensors;
        }

        /// <summary>
        /// The current user's enrolled fingers on the sensor; count receives how many there are.
        /// With no sensor, or when the store cannot be read, the list is empty.
        /// </summary>
        public static FingerPos[] ListEnrolledFingers(ref int count)
        {
            FingerPos[] fingers = new FingerPos[0];
            IntPtr session = IntPtr.Zero;
            count = 0;
            LockIdentifySession();

            if (NumberofSensors() > 0 && OpenSession(ref session) == 0)
            {
                WINBIO_IDENTITY identity = CurrentUserIdentity();
                IntPtr subFactorArray;
                IntPtr subFactorCount;

                if (WinBioAPIS.WinBioEnumEnrollments(session, unitid_global, ref identity, out subFactorArray, out subFactorCount) == 0)
                {
                    count = (int)subFactorCount;
                    fingers = new FingerPos[count];
                    for (int i = 0; i < count; i++)
                    {
                        fingers[i] = (FingerPos)Marshal.ReadByte(subFactorArray, i);
                    }
                    WinBioAPIS.WinBioFree(subFactorArray);
                }
                WinBioAPIS.WinBioCloseSession(session);
            }
            FingerSelectionView.sessionLock = false;
            return fingers;
        }

        /// <summary>
        /// Deletes the current user's template of one finger and returns 0 on success. When no
        /// finger is left, the stored sign-in credential is removed too and delete_template is set.
        /// </summary>
        public static uint DeleteTemplate(int finger)
        {
            IntPtr session = IntPtr.Zero;
            LockIdentifySession();
            uint hResult = OpenSession(ref session);

            if (hResult == 0)
            {
                WINBIO_IDENTITY identity = CurrentUserIdentity();
                hResult = WinBioAPIS.WinBioDeleteTemplate(session, unitid_global, ref identity, DetermineSubfactor(finger));
                WinBioAPIS.WinBioCloseSession(session);
            }

            if (hResult == 0)
            {
                int remaining = 0;
                ListEnrolledFingers(ref remaining);
                if (remaining == 0)
                {
                    WinBioAPIS.WinBioRemoveCredential(CurrentUserIdentity(), WINBIO_CREDENTIAL_TYPE.WINBIO_CREDENTIAL_PASSWORD);
                    delete_template = true;
                }
            }
            FingerSelectionView.sessionLock = false;
            return hResult;
        }

        /// <summary>
        /// Maps a finger number (1 to 10) to its WinBio finger position; any other number, 0
        /// included, gives no position (0).
        /// </summary>
        public static WINBIO_BIOMETRIC_SUBTYPE DetermineSubfactor(int finger)
        {
            switch (finger)
            {
                case 1: return WINBIO_BIOMETRIC_SUBTYPE.WINBIO_ANSI_381_POS_LH_LITTLE_FINGER;
                case 2: return WINBIO_BIOMETRIC_SUBTYPE.WINBIO_ANSI_381_POS_LH_RING_FINGER;
                case 3: return WINBIO_BIOMETRIC_SUBTYPE.WINBIO_ANSI_381_POS_LH_MIDDLE_FINGER;
                case 4: return WINBIO_BIOMETRIC_SUBTYPE.WINBIO_ANSI_381_POS_LH_INDEX_FINGER;
                case 5: return WINBIO_BIOMETRIC_SUBTYPE.WINBIO_ANSI_381_POS_LH_THUMB;
                case 6: return WINBIO_BIOMETRIC_SUBTYPE.WINBIO_ANSI_381_POS_RH_THUMB;
                case 7: return WINBIO_BIOMETRIC_SUBTYPE.WINBIO_ANSI_381_POS_RH_INDEX_FINGER;
                case 8: return WINBIO_BIOMETRIC_SUBTYPE.WINBIO_ANSI_381_POS_RH_MIDDLE_FINGER;
                case 9: return WINBIO_BIOMETRIC_SUBTYPE.WINBIO_ANSI_381_POS_RH_RING_FINGER;
                case 10: return WINBIO_BIOMETRIC_SUBTYPE.WINBIO_ANSI_381_POS_RH_LITTLE_FINGER;
                default: return WINBIO_BIOMETRIC_SUBTYPE.WINBIO_SUBTYPE_NO_INFORMATION;
            }
        }

        /// <summary>
        /// True when a password credential is stored for the current user's biometric logon.
        /// </summary>
        public static bool IsCredentialsSet()
        {
            WINBIO_CREDENTIAL_STATE state;
            uint hResult = WinBioAPIS.WinBioGetCredentialState(CurrentUserIdentity(), WINBIO_CREDENTIAL_TYPE.WINBIO_CREDENTIAL_PASSWORD, out state);
            return hResult == 0 && state == WINBIO_CREDENTIAL_STATE.WINBIO_CREDENTIAL_SET;
        }

        /// <summary>
        /// Stores the Windows password the user gave (ValidityFMAPasswordView.mypwd), packed with
        /// the account name, as the credential of the biometric logon. Returns 0 on success.
        /// </summary>
        public static uint SetCredentials()
        {
            string userName;
            using (WindowsIdentity user = WindowsIdentity.GetCurrent())
                userName = user.Name;
            string password = ValidityFMAPasswordView.mypwd;
            int size = 0;
            uint hResult = 0x80004005; // E_FAIL: the credential could not be packed

            CredPackAuthenticationBuffer(0, userName, password, IntPtr.Zero, ref size);
            IntPtr packed = Marshal.AllocHGlobal(size);
            if (CredPackAuthenticationBuffer(0, userName, password, packed, ref size))
            {
                hResult = WinBioAPIS.WinBioSetCredential(WINBIO_CREDENTIAL_TYPE.WINBIO_CREDENTIAL_PASSWORD, packed, (IntPtr)size,
                    WINBIO_CREDENTIAL_FORMAT.WINBIO_PASSWORD_PACKED);
            }
            // The packed buffer holds the password: clear it before it is freed.
            Marshal.Copy(new byte[size], 0, packed, size);
            Marshal.FreeHGlobal(packed);
            return hResult;
        }

        /// <summary>
        /// Sets the sensor's LED to one of the HP_SENSOR_LED_STATE values. Returns 0 on success.
        /// </summary>
        public static uint ConfigLED(uint ledState)
        {
            IntPtr session = IntPtr.Zero;
            uint hResult = OpenSession(ref session);

            if (hResult == 0)
            {
                hResult = WinBioAPIS.WinBioLockUnit(session, unitid_global);
                if (hResult == 0)
                {
                    IntPtr inBuffer = Marshal.AllocHGlobal(sizeof(uint));
                    IntPtr outBuffer = Marshal.AllocHGlobal(sizeof(uint));
                    int received = 0;
                    uint status = 0;
                    Marshal.WriteInt32(inBuffer, (int)ledState);

                    hResult = WinBioAPIS.WinBioControlUnit(session, unitid_global, WINBIO_COMPONENT.WINBIO_COMPONENT_SENSOR,
                        IOCTL_BIOMETRIC_OBNEREX_SET_LED_STATE, inBuffer, sizeof(uint), outBuffer, sizeof(uint), ref received, ref status);

                    Marshal.FreeHGlobal(inBuffer);
                    Marshal.FreeHGlobal(outBuffer);
                    WinBioAPIS.WinBioUnlockUnit(session, unitid_global);
                }
                WinBioAPIS.WinBioCloseSession(session);
            }
            return hResult;
        }

        /// <summary>
        /// Guided enrollment, which shows the user which area of the sensor to touch next, is for
        /// touch sensors; a swipe sensor is not guided.
        /// </summary>
        public static bool UseGuidedEnrollment()
        {
            return isTouchSensor;
        }

        /// <summary>
        /// The selection page identifies fingers on its own session (FingerSelectionView.hSession)
        /// while sessionLock is false. Work on the store sets the lock and cancels a pending
        /// identification first, so that neither waits on the other; it clears the lock when done.
        /// </summary>
        private static void LockIdentifySession()
        {
            FingerSelectionView.sessionLock = true;
            if (FingerSelectionView.hSession != IntPtr.Zero)
            {
                WinBioAPIS.WinBioCancel(FingerSelectionView.hSession);
            }
        }

        /// <summary>
        /// A session on the system pool's fingerprint units.
        /// </summary>
        private static uint OpenSession(ref IntPtr session)
        {
            return WinBioAPIS.WinBioOpenSession(WINBIO_BIOMETRIC_TYPE.WINBIO_TYPE_FINGERPRINT, WINBIO_POOL_TYPE.WINBIO_POOL_SYSTEM,
                WINBIO_SESSION_FLAGS.WINBIO_FLAG_DEFAULT, IntPtr.Zero, 0, IntPtr.Zero, ref session);
        }

        /// <summary>
        /// The WINBIO_IDENTITY of the signed-in user: the account's SID.
        /// </summary>
        private static WINBIO_IDENTITY CurrentUserIdentity()
        {
            SecurityIdentifier sid;
            using (WindowsIdentity user = WindowsIdentity.GetCurrent())
                sid = user.User;
            WINBIO_IDENTITY identity = new WINBIO_IDENTITY();
            identity.Type = WINBIO_IDENTITY_TYPE.WINBIO_ID_TYPE_SID;
            identity.AccountSidSize = (uint)sid.BinaryLength;
            identity.AccountSid = new byte[SECURITY_MAX_SID_SIZE];
            sid.GetBinaryForm(identity.AccountSid, 0);
            return identity;
        }
    }
}
