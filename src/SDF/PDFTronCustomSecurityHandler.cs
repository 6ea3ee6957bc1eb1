using pdftron.Common;
using pdftronprivate.nortezo;

namespace pdftron.SDF
{
	/// <summary>
	/// Extension of the SecurityHandler class which allows users to define
	/// their own security/encryption schemes by subclassing this class
	/// and exposing a custom code to identify their security handler.
	/// 
	/// Users implementing new security handlers must also provide
	/// an implementation of the Crypt class (see Crypt) for
	/// the Encryption and Decryption functionality. The secure
	/// API will call the appropriate security handler based on the
	/// custom code that is exposed.
	/// </summary>
	public class PDFTronCustomSecurityHandler : SecurityHandler
	{
		/// <summary>
		/// Constructs a new PDFTronCustomSecurityHandler.
		/// To register the security handler, simply expose a custom code 
		/// which is greater than all registered PDFTron security handlers.
		/// Refer to the SecurityHandler enum for a custom code which is
		/// greater than all of the PDFTron registered security handlers.
		/// 
		/// Refer to the Crypt class to implement a new Crypt object
		/// for use with your Security Handler.
		/// </summary>
		/// <param name="custom_id">The custom security type code that this handler
		/// will identify itself as in PDF streams and docs</param>
		public PDFTronCustomSecurityHandler(int custom_id)
		{
			// Creates the native handler for custom_id and stores its handle in the inherited
			// mp_handler field. REX turns a failure code into an exception, so a failed
			// registration makes the constructor throw rather than leave a half-built handler.
			PDFNetException.REX(PDFNetPINVOKE.NORTEZO_PDFTronCustomSecurityHandlerCreate(custom_id, ref mp_handler));
		}
	}
}
