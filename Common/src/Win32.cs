/*
 * Declares WinCE constants, a message-queue options struct and coredll.dll imports for opening
 * devices, sending device control codes and using message queues. Callers get handles from
 * CreateFileW or CreateMsgQueue and release them with CloseHandle or CloseMsgQueue.
 */
using System;
using System.Runtime.InteropServices;

namespace Common
{
	internal unsafe class Win32
	{
		#region constants
		/// <summary>
		/// The handle value Win32 uses to report a failed open; CreateFileW returns IntPtr, so a
		/// result is compared against this as a pointer.
		/// </summary>
		public static void* INVALID_HANDLE_VALUE = (void*)(-1);

		//
		// Generic Access Rights
		//
		public static uint GENERIC_READ   = 0x80000000;
		public static uint GENERIC_WRITE   = 0x40000000;
		public static uint GENERIC_EXECUTE   = 0x20000000;
		public static uint GENERIC_ALL    = 0x10000000;

		//
		// File Share Access Rights
		//
		public static uint FILE_SHARE_READ    = 0x00000001;
		public static uint FILE_SHARE_WRITE   = 0x00000002;
		public static uint FILE_SHARE_DELETE  = 0x00000004;

		//
		// Device Creation Disposition
		// (applied to CreateFile)
		//
		public static uint CREATE_NEW             = 1;
		public static uint CREATE_ALWAYS          = 2;
		public static uint OPEN_EXISTING          = 3;
		public static uint OPEN_ALWAYS            = 4;
		public static uint TRUNCATE_EXISTING      = 5;

		//
		// Other
		//
		public static uint FILE_ATTRIBUTE_DEVICE = 0x00000040;

		//
		// WaitForSingleObject flags
		//
		public static uint INFINITE	              = 0xFFFFFFFF;

		//
		// CreateMsgQueue
		//
		public static uint MSGQUEUE_ALLOW_BROKEN = 0x00000002;
		public static uint MSGQUEUE_NOPRECOMMIT = 0x00000001;

		//
		// General constants
		//
		public static uint MAX_PATH = 256;

		//
		// Win32 Error Codes
		//
		public static uint ERROR_TIMEOUT = 1460;

		#endregion

		#region structures
		/// <summary>
		/// Explicit offsets pin the native layout; by default the bool at offset 16 marshals as a
		/// 4-byte Win32 BOOL, which gives 20 bytes in all.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		public struct MSGQUEUEOPTIONS 
		{
			[FieldOffset(0)]public uint dwSize;
			[FieldOffset(4)]public uint dwFlags;
			[FieldOffset(8)]public uint dwMaxMessages;
			[FieldOffset(12)]public uint cbMaxMessage;
			[FieldOffset(16)]public bool bReadAccess;
		}
		#endregion
	
		#region WinCE API imports

		[DllImport("coredll.dll", CharSet=CharSet.Unicode)]
		public static extern IntPtr CreateFileW(
			string lpFileName,
			uint dwDesiredAccess,
			uint dwShareMode,
			IntPtr lpSecurityAttributes,
			uint dwCreationDisposition,
			uint dwFlagsAndAttributes,
			IntPtr hTemplateFile);

		/// <summary>
		/// CloseHandle and CloseMsgQueue take void*, so an IntPtr handle from the imports here is
		/// passed through ToPointer in an unsafe context.
		/// </summary>
		[DllImport("coredll.dll")]
		public static extern int CloseHandle(void* hObject);
		[DllImport("coredll.dll")]
		public static extern int DeviceIoControl(void* hDevice, uint dwIoControlCode,
			void* lpInBuffer, uint nInBufferSize,
			void* lpOutBuffer, uint nOutBufferSize,
			uint* lpBytesReturned, void* lpOverlapped);

		/// <summary>
		/// The options arrive as IntPtr, so an MSGQUEUEOPTIONS must first be marshaled into
		/// unmanaged memory.
		/// </summary>
		[DllImport("coredll.dll", CharSet=CharSet.Unicode)]
		public static extern IntPtr CreateMsgQueue(string lpFileName, IntPtr lpMsgQueueOptions);
		[DllImport("coredll.dll")]
		public static extern int CloseMsgQueue(void* hObject);
		/// <summary>
		/// Only this import sets SetLastError, so only after this call does
		/// Marshal.GetLastWin32Error report its error code, such as ERROR_TIMEOUT; INFINITE as
		/// timeOut waits without limit.
		/// </summary>
		[DllImport("coredll.dll", SetLastError=true)]
		public static extern bool ReadMsgQueue(IntPtr hObject, IntPtr pInputBuffer,
			uint inputBufferSize, out uint pBytesReturned, uint timeOut, out uint flags);
		[DllImport("coredll.dll")]
		public static extern bool WriteMsgQueue(IntPtr hObject, IntPtr pOutputBuffer,
			uint outputBufferSize, uint timeOut, uint flags);
		#endregion
	}
}
