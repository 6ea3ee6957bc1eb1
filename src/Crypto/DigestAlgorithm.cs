using System;
using System.Runtime.InteropServices;

using pdftron.Common;
using pdftronprivate.nortezo;
using pdftronprivate.trn;

namespace pdftron.Crypto
{
	/// <summary>
	/// DigestAlgorithm contains different digest algorithms that PDFNet supports.
	/// </summary>
	public static class DigestAlgorithm
	{
		/// <summary>
		/// Digest algorithm types.
		/// </summary>
		public enum Type
		{
#pragma warning disable 1591 // Missing XML comment for publicly visible type or member
			/// <summary>
			/// These numbers are passed unchanged to the engine, so the explicit values must stay
			/// as they are.
			/// </summary>
			e_sha1 = 0,
			e_sha256 = 1,
			e_sha384 = 2,
			e_sha512 = 3,
			e_ripemd160 = 4,

			/// <exclude/>
			e_unknown_digest_algorithm = 5
		};
#pragma warning restore 1591

		/// <summary>
		/// Calculates the digest value from a byte array input.
		/// </summary>
		/// <param name="in_digest_algorithm_type">Type of DigestAlgorithm to be applied on input message.</param>
		/// <param name="in_message_buf">Input byte array on which to apply digest algorithm.</param>
		/// <returns>An array of bytes containing information associated with digest calculated.</returns>
		public static byte[] CalculateDigest(DigestAlgorithm.Type in_digest_algorithm_type, byte[] in_message_buf)
		{
			IntPtr __ret = IntPtr.Zero;

			// The engine reads the array by address, so it is pinned to stop the GC moving it
			// during the call. The handle is freed in finally even when REX throws.
			GCHandle in_message_buf_ptr = GCHandle.Alloc(in_message_buf, GCHandleType.Pinned);
			IntPtr __in_message_buf_ptr = in_message_buf_ptr.AddrOfPinnedObject();

			try {
				PDFNetException.REX(PDFNetPINVOKE.NORTEZO_DigestAlgorithmCalculateDigest(in_digest_algorithm_type, __in_message_buf_ptr, new System.IntPtr(in_message_buf.Length), ref __ret));

				IntPtr __data = IntPtr.Zero;
				IntPtr __size = IntPtr.Zero;
				PDFNetException.REX(PDFNetPINVOKE.NORTEZO_VectorGetData(__ret, ref __data));
				PDFNetException.REX(PDFNetPINVOKE.NORTEZO_VectorGetSize(__ret, ref __size));

				// The size arrives as an IntPtr; ToInt32 throws OverflowException in a 64-bit
				// process if it exceeds int.MaxValue.
				int __len = __size.ToInt32();
				byte[] ret  = new byte[__len];
				// The bytes are copied into a managed array before the finally block hands __ret
				// to VectorDestroyKeepContents, so the returned array is independent of the native
				// vector.
				Marshal.Copy(__data, ret, 0, __len);

				return ret;

			} finally {
				in_message_buf_ptr.Free();

				PDFNetPINVOKE.NORTEZO_VectorDestroyKeepContents(__ret);
			}
		}

		/// <summary>
		/// Signs the digest with given X509Certificate and PKCS12 Keyfile.
		/// </summary>
		/// <param name="digest_buf">The buffer required to generate the signed digest, must not be null or empty.</param>
		/// <param name="digest_algorithm_type">Type of DigestAlgorithm to be applied on digest buffer.</param>
		/// <param name="pkcs12_keyfile_path">Path to file containing a X509Certificate and private key for signing the digest.</param>
		/// <param name="pkcs12_password">The password associated with PKCS12 Keyfile.</param>
		/// <returns>An array of bytes containing the signature.</returns>
		public static byte[] SignDigest(byte[] digest_buf, DigestAlgorithm.Type digest_algorithm_type, System.String pkcs12_keyfile_path, System.String pkcs12_password)
		{
			// digest_buf is pinned for the native call, and the pin is released in finally on both
			// success and failure.
			GCHandle digest_buf_ptr = GCHandle.Alloc(digest_buf, GCHandleType.Pinned);
			IntPtr __digest_buf_ptr = digest_buf_ptr.AddrOfPinnedObject();

			UString pkcs12_keyfile_path_ustring = UString.ConvertToUString(pkcs12_keyfile_path);
			UString pkcs12_password_ustring = UString.ConvertToUString(pkcs12_password);

			IntPtr __ret = IntPtr.Zero;
			try 
			{
				PDFNetException.REX(PDFNetPINVOKE.NORTEZO_DigestAlgorithmSignDigest(__digest_buf_ptr, new System.IntPtr(digest_buf.Length), 
					digest_algorithm_type, pkcs12_keyfile_path_ustring.mp_impl, pkcs12_password_ustring.mp_impl, ref __ret));

				IntPtr __data = IntPtr.Zero;
				IntPtr __size = IntPtr.Zero;
				PDFNetException.REX(PDFNetPINVOKE.NORTEZO_VectorGetData(__ret, ref __data));
				PDFNetException.REX(PDFNetPINVOKE.NORTEZO_VectorGetSize(__ret, ref __size));

				int __len = __size.ToInt32();
				byte[] ret  = new byte[__len];
				Marshal.Copy(__data, ret, 0, __len);

				return ret;
			} finally {
				digest_buf_ptr.Free();

				PDFNetPINVOKE.NORTEZO_VectorDestroyKeepContents(__ret);
				// Keeps the UString wrappers reachable until the native call, which received only
				// their mp_impl pointers, has returned.
				GC.KeepAlive(pkcs12_keyfile_path_ustring);
				GC.KeepAlive(pkcs12_password_ustring);
			}
		}

		/// <summary>
		/// Signs the digest with given X509Certificate and PKCS12 Keyfile in a byte buffer.
		/// </summary>
		/// <param name="digest_buf">The buffer required to generate the signed digest, must not be null or empty.</param>
		/// <param name="digest_algorithm_type">Type of DigestAlgorithm to be applied on digest buffer.</param>
		/// <param name="pkcs12_buf">A byte buffer representing a PKCS12 file which contains a X509Certificate and private key for signing the digest.</param>
		/// <param name="pkcs12_password">The password associated with PKCS12 Keyfile.</param>
		/// <returns>An array of bytes containing the signature.</returns>
		public static byte[] SignDigest(byte[] digest_buf, DigestAlgorithm.Type digest_algorithm_type, byte[] pkcs12_buf, System.String pkcs12_password)
		{
			GCHandle digest_buf_ptr = GCHandle.Alloc(digest_buf, GCHandleType.Pinned);
			IntPtr __digest_buf_ptr = digest_buf_ptr.AddrOfPinnedObject();

			// The PKCS12 bytes are pinned as well, and their length is passed alongside the
			// address because the engine receives no managed array.
			GCHandle pkcs12_buf_ptr = GCHandle.Alloc(pkcs12_buf, GCHandleType.Pinned);
			IntPtr __pkcs12_buf_ptr = pkcs12_buf_ptr.AddrOfPinnedObject();

			UString pkcs12_password_ustring = UString.ConvertToUString(pkcs12_password);

			IntPtr __ret = IntPtr.Zero;
			try 
			{
				PDFNetException.REX(PDFNetPINVOKE.NORTEZO_DigestAlgorithmSignDigestWithKeyfileBuffer(__digest_buf_ptr, new System.IntPtr(digest_buf.Length), 
					digest_algorithm_type, __pkcs12_buf_ptr, new System.IntPtr(pkcs12_buf.Length), pkcs12_password_ustring.mp_impl, ref __ret));

				IntPtr __data = IntPtr.Zero;
				IntPtr __size = IntPtr.Zero;
				PDFNetException.REX(PDFNetPINVOKE.NORTEZO_VectorGetData(__ret, ref __data));
				PDFNetException.REX(PDFNetPINVOKE.NORTEZO_VectorGetSize(__ret, ref __size));

				int __len = __size.ToInt32();
				byte[] ret  = new byte[__len];
				Marshal.Copy(__data, ret, 0, __len);

				return ret;
			} finally {
				digest_buf_ptr.Free();
				pkcs12_buf_ptr.Free();

				PDFNetPINVOKE.NORTEZO_VectorDestroyKeepContents(__ret);
				GC.KeepAlive(pkcs12_password_ustring);
			}
		}
	}

}
