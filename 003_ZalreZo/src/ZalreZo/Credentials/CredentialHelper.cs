/*
 * Saves, reads and deletes generic credentials through the Windows credential API in advapi32,
 * keyed by a target string. WriteCredential turns an ElravoCredential into a NativeCredential
 * whose strings live in CoTaskMem blocks, passes it to CredWrite and frees those blocks
 * afterwards. ReadCredential wraps the pointer CredRead returns in a critical handle, copies the
 * fields into a new ElravoCredential, and lets disposal hand the memory to CredFree. Error codes
 * go into one static LastWin32Error shared by all callers, so read it right after the call it
 * belongs to.
 */
using System;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security.Permissions;
using System.Text;
using Microsoft.Win32.SafeHandles;

namespace ZalreZo.Credentials
{
    public static class CredentialHelper
    {
        #region internal functions for https://msdn.microsoft.com/en-us/library/windows/desktop/aa375177%28v=vs.85%29.aspx

        /// <summary>
        /// SetLastError = true lets Marshal.GetLastWin32Error pick up the code these calls leave
        /// behind, and the W entry points with CharSet.Unicode take UTF-16 strings.
        /// </summary>
        [DllImport("Advapi32.dll", EntryPoint = "CredReadW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool CredRead(string target, CRED_TYPE type, int reservedFlag, out IntPtr CredentialPtr);

        [DllImport("Advapi32.dll", EntryPoint = "CredWriteW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool CredWrite([In] ref NativeCredential userCredential, [In] uint flags);

        [DllImport("Advapi32.dll", EntryPoint = "CredDeleteW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool CredDelete([In] string target, CRED_TYPE type, [In] uint flags);

        [DllImport("Advapi32.dll", EntryPoint = "CredFree", SetLastError = true)]
        private static extern bool CredFree([In] IntPtr cred);

        #endregion

        #region public properties...

        /// <summary>
        /// Set by every write and delete, but by a read only when it fails, so after a successful
        /// read it still holds the code from an earlier call.
        /// </summary>
        public static int LastWin32Error { get; set; }

        #endregion
            

        #region public functions...

        #region credentials

        public static bool WriteCredential(ElravoCredential aCredential)
        {
            //Convert the contents of the secret if it has any content
            byte[] bSecret = Encoding.Unicode.GetBytes(aCredential.Password);

            //Throws an exception if the secret is over 512 bytes
            if (bSecret.Length > 512)
            {
                throw new ArgumentOutOfRangeException("The secret message has exceeded 512 bytes.");
            }

            // Each string field is allocated here and must be released by the finally block below,
            // whether CredWrite succeeds or throws.
            NativeCredential cred = NativeCredential.GetNativeCredential(aCredential);
            bool bResult;
            try
            {
                bResult = CredWrite(ref cred, 0);
                // Read straight after CredWrite, before other interop can overwrite the thread's
                // last error.
                LastWin32Error = Marshal.GetLastWin32Error();
            }
            finally
            {
                Marshal.FreeCoTaskMem(cred.Comment);
                Marshal.FreeCoTaskMem(cred.TargetName);
                Marshal.FreeCoTaskMem(cred.UserName);
                Marshal.FreeCoTaskMem(cred.CredentialBlob);
            }
            return bResult;
        }

        public static ElravoCredential ReadCredential(string aKey)
        {
            IntPtr pCredential;
            // Only generic credentials are looked up, the same type WriteCredential stores.
            bool bResult = CredRead(aKey, CRED_TYPE.GENERIC, 0, out pCredential);
            // The using block disposes the handle after GetCredential has copied every string into
            // managed memory, so CredFree runs whether the copy returns or throws.
            if(bResult)
            using (CriticalCredentialHandle credTarget = new CriticalCredentialHandle(pCredential))
            {
                return credTarget.GetCredential();
            }
            LastWin32Error = Marshal.GetLastWin32Error();
            return null;
        }

        public static bool DeleteCredential(string aKey)
        {
            bool bResult = CredDelete(aKey, CRED_TYPE.GENERIC, (uint) 0);
            LastWin32Error = Marshal.GetLastWin32Error();
            return bResult;
        }

        #endregion

        #endregion

        #region native credentials (https://msdn.microsoft.com/en-us/library/windows/desktop/aa374788%28v=vs.85%29.aspx)

        /// <summary>
        /// Mirrors the native credential structure field by field; with sequential layout, the
        /// order and types must stay exactly as they are for CredWrite and PtrToStructure to use
        /// the right offsets.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct NativeCredential
        {
            public uint Flags;
            public CRED_TYPE Type;
            public IntPtr TargetName;
            public IntPtr Comment;
            public System.Runtime.InteropServices.ComTypes.FILETIME LastWritten;
            public uint CredentialBlobSize;
            public IntPtr CredentialBlob;
            public uint Persist;
            public uint AttributeCount;
            public IntPtr Attributes;
            public IntPtr TargetAlias;
            public IntPtr UserName;

            /// <summary>
            /// Builds a generic credential with no attributes or alias. The blob size of
            /// Password.Length*2 bytes leaves out the terminating null that StringToCoTaskMemUni
            /// appends, so "abc" gives a six-byte blob.
            /// </summary>
            internal static NativeCredential GetNativeCredential(ElravoCredential aCredendial)
            {
                NativeCredential ncred = new NativeCredential
                {
                    AttributeCount = 0,
                    Attributes = IntPtr.Zero,
                    Comment = Marshal.StringToCoTaskMemUni(aCredendial.Comment),
                    TargetAlias = IntPtr.Zero,
                    Type = CRED_TYPE.GENERIC,
                    Persist = (uint) aCredendial.Persistency,
                    TargetName = Marshal.StringToCoTaskMemUni(aCredendial.TargetKey),
                    UserName = Marshal.StringToCoTaskMemUni(aCredendial.UserName),
                    CredentialBlobSize = (uint) (aCredendial.Password.Length*2),
                    CredentialBlob = Marshal.StringToCoTaskMemUni(aCredendial.Password)
                };
                return ncred;
            }
        }
        #endregion

        #region CriticalHandle construct

        /// <summary>
        /// Owns the pointer CredRead returned; a zero pointer counts as invalid, so GetCredential
        /// throws and ReleaseHandle does nothing for it.
        /// </summary>
        private sealed class CriticalCredentialHandle : CriticalHandleZeroOrMinusOneIsInvalid
        {
            internal CriticalCredentialHandle(IntPtr aPreexistingHandle)
            {
                SetHandle(aPreexistingHandle);
            }

            internal ElravoCredential GetCredential()
            {
                if (!IsInvalid)
                {
                    NativeCredential ncred = (NativeCredential) Marshal.PtrToStructure(handle,
                        typeof (NativeCredential));
                    ElravoCredential cred = new ElravoCredential();
                    cred.Comment = Marshal.PtrToStringUni(ncred.Comment);
                    cred.UserName = Marshal.PtrToStringUni(ncred.UserName);
                    cred.TargetKey = Marshal.PtrToStringUni(ncred.TargetName);
                    cred.Persistency = (CRED_PERSIST) ncred.Persist;
                    // The blob size is in bytes, so halving it gives the char count: a six-byte
                    // blob yields three chars. A blob under two bytes, or a null pointer, gives an
                    // empty password.
                    if (ncred.CredentialBlobSize/2 == 0 || ncred.CredentialBlob == IntPtr.Zero)
                    {
                        cred.Password = string.Empty;
                    }
                    else
                    {
                        cred.Password = Marshal.PtrToStringUni(ncred.CredentialBlob, (int) ncred.CredentialBlobSize/2);
                    }
                    return cred;
                }
                else
                {
                    throw new InvalidOperationException("Invalid CriticalHandle!");
                }
            }
            
            protected override bool ReleaseHandle()
            {
                // SetHandleAsInvalid marks the handle as done so CredFree is not reached a second
                // time for this pointer.
                if (!IsInvalid)
                {
                    CredFree(handle);
                    SetHandleAsInvalid();
                    return true;
                }
                return false;
            }
        }

        #endregion
    }
}
