using System.Runtime.InteropServices;

namespace winbiowrapper.Types
{
    /// <summary>
    /// Finger positions as the biometric store reports them. The values are the WinBio (ANSI 381)
    /// sub-factors, so a sub-factor byte casts straight to its position; the selection views match
    /// the member names.
    /// </summary>
    public enum FingerPos
    {
        RH_THUMB = 1,
        RH_INDEX = 2,
        RH_MIDDLE = 3,
        RH_RING = 4,
        RH_LITTLE = 5,
        LH_THUMB = 6,
        LH_INDEX = 7,
        LH_MIDDLE = 8,
        LH_RING = 9,
        LH_LITTLE = 10
    }

    /// <summary>
    /// Outcomes that the enrollment workers report through ReportProgress. SENSORDISCONNECTED and
    /// FP_TOO_HIGH to FP_MERGE_FAILURE keep the numbers 16 and 21 to 30, clear of the progress
    /// steps (15 and 100) that ValidityFMAFingerSelectionEnrollView reports beside them.
    /// </summary>
    public enum ENROLLSTATUS
    {
        SENSORDISCONNECTED = 16,
        FP_TOO_HIGH = 21,
        FP_TOO_LOW = 22,
        FP_TOO_LEFT = 23,
        FP_TOO_RIGHT = 24,
        FP_TOO_FAST = 25,
        FP_TOO_SLOW = 26,
        FP_POOR_QUALITY = 27,
        FP_TOO_SKEWED = 28,
        FP_TOO_SHORT = 29,
        FP_MERGE_FAILURE = 30,
        ENROLLSUCCESS = 40,
        BADSWIPE = 41,
        FINGER_ALREADY_ENROLLED = 42
    }

    public enum WINBIO_BIOMETRIC_TYPE : uint
    {
        WINBIO_TYPE_FINGERPRINT = 0x00000008
    }

    public enum WINBIO_POOL_TYPE : uint
    {
        WINBIO_POOL_SYSTEM = 1
    }

    public enum WINBIO_SESSION_FLAGS : uint
    {
        WINBIO_FLAG_DEFAULT = 0
    }

    public enum WINBIO_COMPONENT : uint
    {
        WINBIO_COMPONENT_SENSOR = 1
    }

    public enum WINBIO_BIOMETRIC_SENSOR_SUBTYPE : uint
    {
        WINBIO_FP_SENSOR_SUBTYPE_SWIPE = 1,
        WINBIO_FP_SENSOR_SUBTYPE_TOUCH = 2
    }

    /// <summary>
    /// The sub-factor of a fingerprint: which finger (UCHAR in winbio.dll).
    /// </summary>
    public enum WINBIO_BIOMETRIC_SUBTYPE : byte
    {
        WINBIO_SUBTYPE_NO_INFORMATION = 0,
        WINBIO_ANSI_381_POS_RH_THUMB = 1,
        WINBIO_ANSI_381_POS_RH_INDEX_FINGER = 2,
        WINBIO_ANSI_381_POS_RH_MIDDLE_FINGER = 3,
        WINBIO_ANSI_381_POS_RH_RING_FINGER = 4,
        WINBIO_ANSI_381_POS_RH_LITTLE_FINGER = 5,
        WINBIO_ANSI_381_POS_LH_THUMB = 6,
        WINBIO_ANSI_381_POS_LH_INDEX_FINGER = 7,
        WINBIO_ANSI_381_POS_LH_MIDDLE_FINGER = 8,
        WINBIO_ANSI_381_POS_LH_RING_FINGER = 9,
        WINBIO_ANSI_381_POS_LH_LITTLE_FINGER = 10
    }

    /// <summary>
    /// Why a sample was rejected. WINBIO_FP_SUCCESS (0) means it was not.
    /// </summary>
    public enum WINBIO_REJECT_DETAIL : uint
    {
        WINBIO_FP_SUCCESS = 0,
        WINBIO_FP_TOO_HIGH = 1,
        WINBIO_FP_TOO_LOW = 2,
        WINBIO_FP_TOO_LEFT = 3,
        WINBIO_FP_TOO_RIGHT = 4,
        WINBIO_FP_TOO_FAST = 5,
        WINBIO_FP_TOO_SLOW = 6,
        WINBIO_FP_POOR_QUALITY = 7,
        WINBIO_FP_TOO_SKEWED = 8,
        WINBIO_FP_TOO_SHORT = 9,
        WINBIO_FP_MERGE_FAILURE = 10
    }

    public enum WINBIO_IDENTITY_TYPE : uint
    {
        WINBIO_ID_TYPE_SID = 3
    }

    public enum WINBIO_CREDENTIAL_TYPE : uint
    {
        WINBIO_CREDENTIAL_PASSWORD = 1
    }

    public enum WINBIO_CREDENTIAL_FORMAT : uint
    {
        WINBIO_PASSWORD_PACKED = 2
    }

    public enum WINBIO_CREDENTIAL_STATE : uint
    {
        WINBIO_CREDENTIAL_NOT_SET = 1,
        WINBIO_CREDENTIAL_SET = 2
    }

    /// <summary>
    /// WINBIO_IDENTITY: the type, then a 72-byte union. For a SID identity the union holds the
    /// SID's size and its bytes (at most SECURITY_MAX_SID_SIZE, 68).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct WINBIO_IDENTITY
    {
        public WINBIO_IDENTITY_TYPE Type;
        public uint AccountSidSize;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 68)]
        public byte[] AccountSid;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct WINBIO_UNIT_SCHEMA
    {
        public uint UnitId;
        public WINBIO_POOL_TYPE PoolType;
        public WINBIO_BIOMETRIC_TYPE BiometricFactor;
        public WINBIO_BIOMETRIC_SENSOR_SUBTYPE SensorSubType;
        public uint Capabilities;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string DeviceInstanceId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string Description;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string Manufacturer;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string Model;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string SerialNumber;
        public uint FirmwareMajorVersion;
        public uint FirmwareMinorVersion;
    }
}
