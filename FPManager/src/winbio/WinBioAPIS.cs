using System;
using System.Runtime.InteropServices;
using winbiowrapper.Types;

namespace winbioclasses
{
    /// <summary>
    /// The Windows Biometric Framework functions of winbio.dll. Every function returns its
    /// HRESULT as a uint, 0 (S_OK) on success. A session handle is passed as an IntPtr.
    /// </summary>
    public static class WinBioAPIS
    {
        /// <summary>
        /// The session handle is a 32-bit value and UnitCount a SIZE_T; the native call takes them
        /// in those sizes and the handle comes back in an IntPtr.
        /// </summary>
        public static uint WinBioOpenSession(WINBIO_BIOMETRIC_TYPE factor, WINBIO_POOL_TYPE poolType, WINBIO_SESSION_FLAGS flags,
            IntPtr unitArray, int unitCount, IntPtr databaseId, ref IntPtr sessionHandle)
        {
            uint handle = 0;
            uint hResult = WinBioOpenSessionNative(factor, poolType, flags, unitArray, (IntPtr)unitCount, databaseId, ref handle);
            if (hResult == 0)
            {
                sessionHandle = (IntPtr)handle;
            }
            return hResult;
        }

        [DllImport("winbio.dll", EntryPoint = "WinBioOpenSession")]
        private static extern uint WinBioOpenSessionNative(WINBIO_BIOMETRIC_TYPE factor, WINBIO_POOL_TYPE poolType, WINBIO_SESSION_FLAGS flags,
            IntPtr unitArray, IntPtr unitCount, IntPtr databaseId, ref uint sessionHandle);

        [DllImport("winbio.dll")]
        public static extern uint WinBioCloseSession(IntPtr sessionHandle);

        [DllImport("winbio.dll")]
        public static extern uint WinBioCancel(IntPtr sessionHandle);

        [DllImport("winbio.dll")]
        public static extern uint WinBioLocateSensor(IntPtr sessionHandle, ref uint unitId);

        [DllImport("winbio.dll")]
        public static extern uint WinBioLockUnit(IntPtr sessionHandle, uint unitId);

        [DllImport("winbio.dll")]
        public static extern uint WinBioUnlockUnit(IntPtr sessionHandle, uint unitId);

        /// <summary>
        /// Sends a vendor control code to a component of the unit. The buffer sizes are SIZE_T
        /// natively and are passed in that size.
        /// </summary>
        public static uint WinBioControlUnit(IntPtr sessionHandle, uint unitId, WINBIO_COMPONENT component, uint controlCode,
            IntPtr sendBuffer, int sendBufferSize, IntPtr receiveBuffer, int receiveBufferSize,
            ref int receiveDataSize, ref uint operationStatus)
        {
            IntPtr received = IntPtr.Zero;
            uint hResult = WinBioControlUnitNative(sessionHandle, unitId, component, controlCode, sendBuffer, (IntPtr)sendBufferSize,
                receiveBuffer, (IntPtr)receiveBufferSize, ref received, ref operationStatus);
            receiveDataSize = (int)received;
            return hResult;
        }

        [DllImport("winbio.dll", EntryPoint = "WinBioControlUnit")]
        private static extern uint WinBioControlUnitNative(IntPtr sessionHandle, uint unitId, WINBIO_COMPONENT component, uint controlCode,
            IntPtr sendBuffer, IntPtr sendBufferSize, IntPtr receiveBuffer, IntPtr receiveBufferSize,
            ref IntPtr receiveDataSize, ref uint operationStatus);

        [DllImport("winbio.dll")]
        public static extern uint WinBioEnrollBegin(IntPtr sessionHandle, WINBIO_BIOMETRIC_SUBTYPE subFactor, uint unitId);

        [DllImport("winbio.dll")]
        public static extern uint WinBioEnrollCapture(IntPtr sessionHandle, ref WINBIO_REJECT_DETAIL rejectDetail);

        /// <summary>
        /// isNewTemplate is a one-byte BOOLEAN natively.
        /// </summary>
        [DllImport("winbio.dll")]
        public static extern uint WinBioEnrollCommit(IntPtr sessionHandle, ref WINBIO_IDENTITY identity,
            [MarshalAs(UnmanagedType.U1)] ref bool isNewTemplate);

        [DllImport("winbio.dll")]
        public static extern uint WinBioEnrollDiscard(IntPtr sessionHandle);

        [DllImport("winbio.dll")]
        public static extern uint WinBioIdentify(IntPtr sessionHandle, ref uint unitId, ref WINBIO_IDENTITY identity,
            ref WINBIO_BIOMETRIC_SUBTYPE subFactor, ref WINBIO_REJECT_DETAIL rejectDetail);

        /// <summary>
        /// The array comes from winbio.dll and is released with WinBioFree; the count is a SIZE_T.
        /// </summary>
        [DllImport("winbio.dll")]
        public static extern uint WinBioEnumBiometricUnits(WINBIO_BIOMETRIC_TYPE factor, out IntPtr unitSchemaArray, out IntPtr unitCount);

        /// <summary>
        /// The sub-factor array holds one byte per enrolled finger and is released with WinBioFree.
        /// </summary>
        [DllImport("winbio.dll")]
        public static extern uint WinBioEnumEnrollments(IntPtr sessionHandle, uint unitId, ref WINBIO_IDENTITY identity,
            out IntPtr subFactorArray, out IntPtr subFactorCount);

        [DllImport("winbio.dll")]
        public static extern uint WinBioDeleteTemplate(IntPtr sessionHandle, uint unitId, ref WINBIO_IDENTITY identity,
            WINBIO_BIOMETRIC_SUBTYPE subFactor);

        [DllImport("winbio.dll")]
        public static extern uint WinBioGetCredentialState(WINBIO_IDENTITY identity, WINBIO_CREDENTIAL_TYPE type,
            out WINBIO_CREDENTIAL_STATE credentialState);

        [DllImport("winbio.dll")]
        public static extern uint WinBioSetCredential(WINBIO_CREDENTIAL_TYPE type, IntPtr credential, IntPtr credentialSize,
            WINBIO_CREDENTIAL_FORMAT format);

        [DllImport("winbio.dll")]
        public static extern uint WinBioRemoveCredential(WINBIO_IDENTITY identity, WINBIO_CREDENTIAL_TYPE type);

        [DllImport("winbio.dll")]
        public static extern uint WinBioFree(IntPtr address);
    }
}
