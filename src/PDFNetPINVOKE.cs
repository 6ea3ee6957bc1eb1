using System;
using System.Runtime.InteropServices;

namespace pdftron {

internal partial class PDFNetPINVOKE {
  /// <summary>
  /// These callback signatures report failure through the returned pointer and pass results back
  /// through ref parameters, so a managed implementation must fill the ref argument before
  /// returning.
  /// </summary>
  public delegate IntPtr TRN_SignatureHandlerAppendDataFunction(pdftronprivate.trn.BasicTypes.TRN_SignatureData data, IntPtr unused);
  public delegate IntPtr TRN_SignatureHandlerCreateSignatureFunction(ref pdftronprivate.trn.BasicTypes.TRN_SignatureData signature, IntPtr unused);
  public delegate IntPtr TRN_SignatureHandlerDestructorFunction(IntPtr unused);
  public delegate IntPtr TRN_SignatureHandlerGetNameFunction(ref IntPtr name, IntPtr unused);
  public delegate IntPtr TRN_SignatureHandlerResetFunction([MarshalAs(UnmanagedType.U1)] ref bool result, IntPtr unused);

  /// <summary>
  /// The constructor holds no state and all members are delegate types, so creating an instance has
  /// no effect.
  /// </summary>
  public PDFNetPINVOKE() {
  }
}

}
