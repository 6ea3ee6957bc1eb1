/*
 * Declares the entry points into the native library loaded as trn, together with five delegate
 * types whose instances native code can call back for signature handling. Each extern returns an
 * IntPtr status and hands any result back through its ref parameters, so managed wrappers pass the
 * status to PDFNetException.REX first and only then read the result. The Layout wrappers call
 * these with a handle they hold, then keep that wrapper and its m_ref alive with GC.KeepAlive
 * until the native call has returned. Text crosses as native UString handles, not managed strings.
 * The class has no fields, so no state is shared between calls.
 */
using System;
using System.Runtime.InteropServices;

namespace pdftron {

internal partial class PDFNetPINVOKE {
  /// <summary>
  /// All five callback shapes end with an IntPtr named unused. A delegate instance handed to native
  /// code must stay referenced from managed code for as long as native code may invoke it, or the
  /// garbage collector can reclaim it and a later callback faults.
  /// </summary>
  public delegate IntPtr TRN_SignatureHandlerAppendDataFunction(pdftronprivate.trn.BasicTypes.TRN_SignatureData data, IntPtr unused);
  /// <summary>
  /// The signature is passed by ref, so the callback writes the produced signature data back into
  /// the caller's struct rather than returning it.
  /// </summary>
  public delegate IntPtr TRN_SignatureHandlerCreateSignatureFunction(ref pdftronprivate.trn.BasicTypes.TRN_SignatureData signature, IntPtr unused);
  public delegate IntPtr TRN_SignatureHandlerDestructorFunction(IntPtr unused);
  /// <summary>
  /// The name comes back as a raw IntPtr written through the ref parameter, not as a managed
  /// string.
  /// </summary>
  public delegate IntPtr TRN_SignatureHandlerGetNameFunction(ref IntPtr name, IntPtr unused);
  /// <summary>
  /// MarshalAs U1 makes the bool a single byte; without it the marshaller would use a 4-byte Win32
  /// BOOL and read or write the wrong width.
  /// </summary>
  public delegate IntPtr TRN_SignatureHandlerResetFunction([MarshalAs(UnmanagedType.U1)] ref bool result, IntPtr unused);

  /// <summary>
  /// The constructor holds no state and the members are delegate types and static externs, so creating an instance has
  /// no effect.
  /// </summary>
  public PDFNetPINVOKE() {
  }

  // The native calls: each returns zero, or the error that PDFNetException.REX throws.
  // Strings, errors, vectors
  [DllImport("trn")] public static extern IntPtr TRN_UStringCreateFromUnicode([MarshalAs(UnmanagedType.LPWStr)] string chars, int length, ref IntPtr result);
  /// <summary>
  /// Reports a character buffer pointer and a length through the two ref parameters. The pointer is
  /// read from the UString handle passed in, so it is only meaningful while that handle has not
  /// been passed to TRN_UStringDestroy.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_UStringGetBuffer(IntPtr str, ref IntPtr buffer, ref int length);
  /// <summary>
  /// Frees a UString handle. TextRun.GetText and TextStyledElement.GetFontFace call
  /// ConvToManagedStrAndDestroy on the handle they receive, so each returned string handle is
  /// released once converted.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_UStringDestroy(IntPtr str);
  /// <summary>
  /// Sizes and indexes cross as IntPtr, so they are pointer-width: 64 bits in a 64-bit process and
  /// 32 bits in a 32-bit one.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_VectorGetSize(IntPtr vec, ref IntPtr size);
  /// <summary>
  /// index is an IntPtr like the size above. A caller holding an int or uint index must convert it,
  /// as Table.GetTableCell does with (IntPtr)column.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_VectorGetAt(IntPtr vec, IntPtr index, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_VectorGetData(IntPtr vec, ref IntPtr data);
  [DllImport("trn")] public static extern IntPtr TRN_VectorDestroyKeepContents(IntPtr vec);
  /// <summary>
  /// These three take the same parameter lists as the TRN vector calls above but are separate
  /// native entry points.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr NORTEZO_VectorGetSize(IntPtr vec, ref IntPtr size);
  [DllImport("trn")] public static extern IntPtr NORTEZO_VectorGetData(IntPtr vec, ref IntPtr data);
  [DllImport("trn")] public static extern IntPtr NORTEZO_VectorDestroyKeepContents(IntPtr vec);

  // Options dictionaries
  [DllImport("trn")] public static extern IntPtr TRN_ObjCreateDict(ref IntPtr result);
  /// <summary>
  /// The JSON text is passed as an IntPtr string handle, while the key parameters of TRN_ObjFindObj
  /// and the TRN_ObjPut calls are plain managed strings.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_ObjCreateFromJson(IntPtr json, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_ObjDestroy(IntPtr obj);
  /// <summary>
  /// With no CharSet given, DllImport marshals a string parameter as ANSI. key therefore arrives as
  /// a narrow char pointer, unlike TRN_UStringCreateFromUnicode, which asks for LPWStr explicitly.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_ObjFindObj(IntPtr obj, string key, ref IntPtr result);
  /// <summary>
  /// As with every bool in this class, MarshalAs U1 fixes the native width at one byte.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_ObjIsNull(IntPtr obj, [MarshalAs(UnmanagedType.U1)] ref bool result);
  [DllImport("trn")] public static extern IntPtr TRN_ObjGetNumber(IntPtr obj, ref double result);
  [DllImport("trn")] public static extern IntPtr TRN_ObjGetBool(IntPtr obj, [MarshalAs(UnmanagedType.U1)] ref bool result);
  [DllImport("trn")] public static extern IntPtr TRN_ObjGetAsPDFText(IntPtr obj, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_ObjPutBool(IntPtr obj, string key, [MarshalAs(UnmanagedType.U1)] bool value);
  [DllImport("trn")] public static extern IntPtr TRN_ObjPutNumber(IntPtr obj, string key, double value);
  /// <summary>
  /// Unlike key, the text value goes in as an IntPtr handle.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_ObjPutText(IntPtr obj, string key, IntPtr value);
  /// <summary>
  /// A double[] marshals as a pointer to its first element, pinned for the duration of the call.
  /// The native side cannot see the array length, so count is passed alongside it.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_ObjPutRectsAt(IntPtr obj, string key, int index, double[] coords, int count);

  // Documents and filters
  [DllImport("trn")] public static extern IntPtr TRN_PDFDocCreateFromFilePath(IntPtr path, ref IntPtr result);
  /// <summary>
  /// The save target path is a string handle passed as IntPtr, as are the paths in the other
  /// document and filter calls.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_PDFDocSave(IntPtr doc, IntPtr path);
  [DllImport("trn")] public static extern IntPtr TRN_PDFDocDestroy(IntPtr doc);
  /// <summary>
  /// The OpenMode enum is passed by value as its underlying integer.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_FilterCreateStdFile(IntPtr path, pdftron.Filters.StdFile.OpenMode mode, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_FilterDestroy(IntPtr filter);
  [DllImport("trn")] public static extern IntPtr TRN_SecurityHandlerDestroy(IntPtr handler);
  /// <summary>
  /// custom_id is a plain int, not a handle. The created security handler comes back through
  /// result.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr NORTEZO_PDFTronCustomSecurityHandlerCreate(int custom_id, ref IntPtr result);

  // Crypto
  [DllImport("trn")] public static extern IntPtr TRN_AlgorithmIdentifierCreateFromPredefined(int oid, ref IntPtr result);
  /// <summary>
  /// The algorithm identifier can be built in three ways: from a predefined int, from an object
  /// identifier handle, or from a digest algorithm enum. Each way has an AndParams variant that
  /// adds a parameters handle.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_AlgorithmIdentifierCreateFromObjectIdentifier(IntPtr oid, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_AlgorithmIdentifierCreateFromDigestAlgorithm(pdftron.Crypto.DigestAlgorithm.Type digest_algorithm_type, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_AlgorithmIdentifierCreateFromPredefinedAndParams(int oid, IntPtr parameters, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_AlgorithmIdentifierCreateFromObjectIdentifierAndParams(IntPtr oid, IntPtr parameters, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_AlgorithmIdentifierCreateFromDigestAlgorithmAndParams(pdftron.Crypto.DigestAlgorithm.Type digest_algorithm_type, IntPtr parameters, ref IntPtr result);
  /// <summary>
  /// Algorithm identifiers and parameter objects each have their own destroy call. A handle must go
  /// to the destroy call that matches its own type.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_AlgorithmIdentifierDestroy(IntPtr impl);
  [DllImport("trn")] public static extern IntPtr TRN_AlgorithmParamsDestroy(IntPtr impl);
  [DllImport("trn")] public static extern IntPtr TRN_RSASSAPSSParamsCreate(ref IntPtr result);
  /// <summary>
  /// Builds the parameters from a digest algorithm identifier handle and a 32-bit unsigned salt
  /// length.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_RSASSAPSSParamsCreateFromAlgoIdAndSaltLen(IntPtr digest_algorithm_id, UInt32 salt_length, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_RSASSAPSSParamsGetDigestAlgorithm(IntPtr impl, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_RSASSAPSSParamsGetMaskGenAlgorithm(IntPtr impl, ref IntPtr result);
  /// <summary>
  /// The salt length and trailer field cross as UInt32 through ref, so the getters write them
  /// straight into a caller variable.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_RSASSAPSSParamsGetSaltLength(IntPtr impl, ref UInt32 result);
  [DllImport("trn")] public static extern IntPtr TRN_RSASSAPSSParamsGetTrailerField(IntPtr impl, ref UInt32 result);
  [DllImport("trn")] public static extern IntPtr TRN_RSASSAPSSParamsSetDigestAlgorithm(IntPtr impl, IntPtr value);
  [DllImport("trn")] public static extern IntPtr TRN_RSASSAPSSParamsSetMaskGenAlgorithm(IntPtr impl, IntPtr value);
  [DllImport("trn")] public static extern IntPtr TRN_RSASSAPSSParamsSetSaltLength(IntPtr impl, UInt32 value);
  [DllImport("trn")] public static extern IntPtr TRN_RSASSAPSSParamsSetTrailerField(IntPtr impl, UInt32 value);
  /// <summary>
  /// The message is a pointer together with a pointer-width size. The caller keeps that memory
  /// valid until the call returns, and the digest comes back through result.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr NORTEZO_DigestAlgorithmCalculateDigest(pdftron.Crypto.DigestAlgorithm.Type digest_algorithm_type, IntPtr message, IntPtr message_size, ref IntPtr result);
  /// <summary>
  /// The key file path and its password both go in as IntPtr handles, not as managed strings.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr NORTEZO_DigestAlgorithmSignDigest(IntPtr digest, IntPtr digest_size, pdftron.Crypto.DigestAlgorithm.Type digest_algorithm_type, IntPtr pkcs12_keyfile_path, IntPtr pkcs12_password, ref IntPtr result);
  /// <summary>
  /// Same as the path variant, but the key file is supplied as an in-memory buffer with a
  /// pointer-width size.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr NORTEZO_DigestAlgorithmSignDigestWithKeyfileBuffer(IntPtr digest, IntPtr digest_size, pdftron.Crypto.DigestAlgorithm.Type digest_algorithm_type, IntPtr pkcs12_buf, IntPtr pkcs12_buf_size, IntPtr pkcs12_password, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_ObjectIdentifierCreateFromPredefined(int oid, ref IntPtr result);
  /// <summary>
  /// values points to count ints. The native side reads them through this pointer, so the memory
  /// must stay fixed until the call returns.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_ObjectIdentifierCreateFromIntArray(IntPtr values, int count, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_ObjectIdentifierCreateFromDigestAlgorithm(pdftron.Crypto.DigestAlgorithm.Type digest_algorithm_type, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_ObjectIdentifierGetRawValue(IntPtr impl, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_ObjectIdentifierDestroy(IntPtr impl);
  [DllImport("trn")] public static extern IntPtr TRN_X501AttributeTypeAndValueGetAttributeTypeOID(IntPtr impl, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_X501AttributeTypeAndValueGetStringValue(IntPtr impl, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_X501AttributeTypeAndValueDestroy(IntPtr impl);
  /// <summary>
  /// Reports through a one-byte bool whether the distinguished name has the attribute named by oid.
  /// The other two queries return a handle.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_X501DistinguishedNameHasAttribute(IntPtr impl, IntPtr oid, [MarshalAs(UnmanagedType.U1)] ref bool result);
  [DllImport("trn")] public static extern IntPtr TRN_X501DistinguishedNameGetStringValuesForAttribute(IntPtr impl, IntPtr oid, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_X501DistinguishedNameGetAllAttributesAndValues(IntPtr impl, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_X501DistinguishedNameDestroy(IntPtr impl);
  [DllImport("trn")] public static extern IntPtr TRN_X509CertificateCreateFromFile(IntPtr path, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_X509CertificateCreateFromBuffer(IntPtr buf, IntPtr buf_size, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_X509CertificateGetIssuerField(IntPtr impl, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_X509CertificateGetSubjectField(IntPtr impl, ref IntPtr result);
  /// <summary>
  /// The validity bounds come back as pointer-width values through ref IntPtr, not as DateTime.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_X509CertificateGetNotBeforeEpochTime(IntPtr impl, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_X509CertificateGetNotAfterEpochTime(IntPtr impl, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_X509CertificateGetRawX509VersionNumber(IntPtr impl, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_X509CertificateToString(IntPtr impl, ref IntPtr result);
  /// <summary>
  /// digest_algorithm is passed by ref alongside result.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_X509CertificateGetFingerprint(IntPtr impl, ref IntPtr digest_algorithm, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_X509CertificateGetSerialNumber(IntPtr impl, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_X509CertificateGetExtensions(IntPtr impl, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_X509CertificateGetData(IntPtr impl, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_X509CertificateDestroy(IntPtr impl);
  /// <summary>
  /// Reports through a one-byte bool whether the extension is critical. The other extension queries
  /// return handles.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_X509ExtensionIsCritical(IntPtr impl, [MarshalAs(UnmanagedType.U1)] ref bool result);
  [DllImport("trn")] public static extern IntPtr TRN_X509ExtensionGetObjectIdentifier(IntPtr impl, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_X509ExtensionToString(IntPtr impl, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_X509ExtensionGetData(IntPtr impl, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_X509ExtensionDestroy(IntPtr impl);

  // Layout
  [DllImport("trn")] public static extern IntPtr TRN_FlowDocumentCreate(ref IntPtr result);
  /// <summary>
  /// Frees the flow document handle that TRN_FlowDocumentCreate wrote into result.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_FlowDocumentDestroy(IntPtr doc);
  [DllImport("trn")] public static extern IntPtr TRN_FlowDocumentAddParagraph(IntPtr doc, ref IntPtr result);
  /// <summary>
  /// text is a UString handle. The managed callers of the WithText variants create it with
  /// ConvertToUString and keep it alive with GC.KeepAlive until the call has returned.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_FlowDocumentAddParagraphWithText(IntPtr doc, IntPtr text, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_FlowDocumentAddTable(IntPtr doc, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_FlowDocumentAddList(IntPtr doc, ref IntPtr result);
  /// <summary>
  /// Lays the flow content out into pages, returning the produced document handle through result.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_FlowDocumentPaginateToPDF(IntPtr doc, ref IntPtr result);
  /// <summary>
  /// The ContentElement.As* wrappers start result at IntPtr.Zero and return null if it is still
  /// zero after the call. A zero result therefore means the element is not of the requested kind;
  /// for example, AsTable on a paragraph element yields null.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_ContentElementAsContentNode(IntPtr element, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_ContentElementAsTextRun(IntPtr element, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_ContentElementAsParagraph(IntPtr element, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_ContentElementAsTableCell(IntPtr element, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_ContentElementAsTableRow(IntPtr element, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_ContentElementAsTable(IntPtr element, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_ContentElementAsList(IntPtr element, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_ContentElementAsListItem(IntPtr element, ref IntPtr result);
  /// <summary>
  /// ContentNode.GetContentNodeIterator passes its element handle u here and wraps the returned
  /// handle in a ContentNodeIterator, with the node as its reference.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_ContentNodeGetContentNodeIterator(IntPtr node, ref IntPtr result);
  /// <summary>
  /// These take the iterator handle produced by TRN_ContentNodeGetContentNodeIterator.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_ContentNodeIteratorHasNext(IntPtr itr, [MarshalAs(UnmanagedType.U1)] ref bool result);
  [DllImport("trn")] public static extern IntPtr TRN_ContentNodeIteratorCurrent(IntPtr itr, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_ContentNodeIteratorNext(IntPtr itr);
  [DllImport("trn")] public static extern IntPtr TRN_ContentNodeIteratorDestroy(IntPtr itr);
  /// <summary>
  /// The List constructor calls this to turn the raw list handle into the element handle it stores
  /// in u, while keeping the raw handle in m_impl. List-specific calls take m_impl, and inherited
  /// ContentElement and ContentNode calls take u.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_ListAsContentElement(IntPtr list, ref IntPtr result);
  /// <summary>
  /// List.GetLabelStyle wraps the returned handle directly in a TextStyledElement. Styling it
  /// therefore acts on the label handle, not on the list's element handle.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_ListGetLabelStyle(IntPtr list, ref IntPtr result);
  /// <summary>
  /// The enum goes by value and the suffix as a UString handle. List.SetNumberFormat(format)
  /// forwards "." as the suffix and false for cascade, so e_decimal gives labels of the form number
  /// then dot.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_ListSetNumberFormat(IntPtr list, pdftron.Layout.List.NumberFormat format, IntPtr suffix, [MarshalAs(UnmanagedType.U1)] bool cascade);
  [DllImport("trn")] public static extern IntPtr TRN_ListSetStartIndex(IntPtr list, int index);
  /// <summary>
  /// The result is a raw list-item handle. The ListItem constructor converts it with
  /// TRN_ListItemAsContentElement before storing it in u.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_ListAddItem(IntPtr list, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_ListContinueList(IntPtr list);
  /// <summary>
  /// List's wrappers seed result with -1, while ListItem's counterparts seed it with 0. The seed is
  /// the value the caller gets if the native call leaves result unwritten.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_ListGetIndentationLevel(IntPtr list, ref int result);
  [DllImport("trn")] public static extern IntPtr TRN_ListGetListIdentifier(IntPtr list, ref int result);
  /// <summary>
  /// Plays the same role for ListItem that TRN_ListAsContentElement plays for List: the raw item
  /// handle stays in m_impl, and the converted element handle goes into u.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_ListItemAsContentElement(IntPtr item, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_ListItemAddParagraph(IntPtr item, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_ListItemAddParagraphWithText(IntPtr item, IntPtr text, ref IntPtr result);
  /// <summary>
  /// The returned raw list handle is wrapped by new List, whose constructor then calls
  /// TRN_ListAsContentElement on it.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_ListItemAddList(IntPtr item, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_ListItemGetIndentationLevel(IntPtr item, ref int result);
  [DllImport("trn")] public static extern IntPtr TRN_ListItemGetListIdentifier(IntPtr item, ref int result);
  /// <summary>
  /// ListItem.GetItemIndex returns whatever this writes. By the wrapper's documentation, -1 means
  /// the parent is not a list or the index is not available before layout.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_ListItemGetItemIndex(IntPtr item, ref int result);
  /// <summary>
  /// Paragraph passes its element handle u straight to every TRN_Paragraph call, since Paragraph
  /// keeps no separate raw handle. The new run handle is wrapped by TextRun.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_ParagraphAddText(IntPtr para, IntPtr text, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_ParagraphSetSpaceBefore(IntPtr para, double val);
  /// <summary>
  /// Paragraph.GetSpaceBefore and GetSpaceAfter seed result with NaN. Their documentation gives NaN
  /// as the value when spacing was determined automatically.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_ParagraphGetSpaceBefore(IntPtr para, ref double result);
  [DllImport("trn")] public static extern IntPtr TRN_ParagraphSetSpaceAfter(IntPtr para, double val);
  [DllImport("trn")] public static extern IntPtr TRN_ParagraphGetSpaceAfter(IntPtr para, ref double result);
  [DllImport("trn")] public static extern IntPtr TRN_ParagraphSetJustificationMode(IntPtr para, pdftron.Layout.Paragraph.TextJustification val);
  /// <summary>
  /// The enum is written through ref. The wrapper seeds it with e_invalid, which is 0.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_ParagraphGetJustificationMode(IntPtr para, ref pdftron.Layout.Paragraph.TextJustification result);
  /// <summary>
  /// Start, end and first-line indents are doubles in points and take the same handle as the other
  /// paragraph calls.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_ParagraphSetStartIndent(IntPtr para, double val);
  [DllImport("trn")] public static extern IntPtr TRN_ParagraphGetStartIndent(IntPtr para, ref double result);
  [DllImport("trn")] public static extern IntPtr TRN_ParagraphSetEndIndent(IntPtr para, double val);
  [DllImport("trn")] public static extern IntPtr TRN_ParagraphGetEndIndent(IntPtr para, ref double result);
  [DllImport("trn")] public static extern IntPtr TRN_ParagraphSetTextIndent(IntPtr para, double val);
  [DllImport("trn")] public static extern IntPtr TRN_ParagraphGetTextIndent(IntPtr para, ref double result);
  /// <summary>
  /// Each colour channel is a byte, so the managed signature already confines it to 0 through 255,
  /// and thickness is a double. Table and cell borders use the same shape.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_ParagraphSetBorder(IntPtr para, double thickness, byte red, byte green, byte blue);
  [DllImport("trn")] public static extern IntPtr TRN_ParagraphGetBorderThickness(IntPtr para, ref double result);
  [DllImport("trn")] public static extern IntPtr TRN_ParagraphAddTabStop(IntPtr para, double val);
  /// <summary>
  /// Takes a position in points and writes the next tab stop after it into result, as a double.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_ParagraphGetNextTabStop(IntPtr para, double val, ref double result);
  [DllImport("trn")] public static extern IntPtr TRN_ParagraphSetDefaultTabStop(IntPtr para, double val);
  [DllImport("trn")] public static extern IntPtr TRN_ParagraphGetDefaultTabStop(IntPtr para, ref double result);
  /// <summary>
  /// Spaces per tab is unsigned. Both the setter and the getter use uint, so negative values cannot
  /// be expressed.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_ParagraphSetSpacesPerTab(IntPtr para, uint val);
  [DllImport("trn")] public static extern IntPtr TRN_ParagraphGetSpacesPerTab(IntPtr para, ref uint result);
  [DllImport("trn")] public static extern IntPtr TRN_ParagraphSetDisplayRtl(IntPtr para, [MarshalAs(UnmanagedType.U1)] bool val);
  [DllImport("trn")] public static extern IntPtr TRN_ParagraphIsDisplayRtl(IntPtr para, [MarshalAs(UnmanagedType.U1)] ref bool result);
  /// <summary>
  /// The returned row handle is wrapped by new TableRow with the table as its reference.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_TableAddTableRow(IntPtr table, ref IntPtr result);
  /// <summary>
  /// Column comes before row. Table.GetTableCell(2, 0) passes (IntPtr)2 and (IntPtr)0, and the cell
  /// handle comes back through result.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_TableGetTableCell(IntPtr table, IntPtr column, IntPtr row, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_TableSetDefaultColumnWidth(IntPtr table, double val);
  [DllImport("trn")] public static extern IntPtr TRN_TableGetDefaultRowHeight(IntPtr table, ref double result);
  [DllImport("trn")] public static extern IntPtr TRN_TableSetDefaultRowHeight(IntPtr table, double val);
  [DllImport("trn")] public static extern IntPtr TRN_TableSetBorder(IntPtr table, double thickness, byte red, byte green, byte blue);
  [DllImport("trn")] public static extern IntPtr TRN_TableGetBorderThickness(IntPtr table, ref double result);
  /// <summary>
  /// Row and column counts come back as pointer-width values, which Table.GetNumRows and
  /// GetNumColumns cast to uint before returning.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_TableGetNumRows(IntPtr table, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_TableGetNumColumns(IntPtr table, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_TableRowAddTableCell(IntPtr row, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_TableRowSetRowHeight(IntPtr row, double val);
  /// <summary>
  /// Counts columns in a single row, using the row handle that TableRow holds in u.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_TableRowGetNumColumns(IntPtr row, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_TableCellAddParagraph(IntPtr cell, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_TableCellAddParagraphWithText(IntPtr cell, IntPtr text, ref IntPtr result);
  /// <summary>
  /// Nests a new table inside the cell. The returned handle is wrapped as a Table whose reference
  /// is the cell.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_TableCellAddTable(IntPtr cell, ref IntPtr result);
  /// <summary>
  /// num is cast from uint to IntPtr by the wrapper. In a 32-bit process, converting a value above
  /// int.MaxValue to IntPtr throws OverflowException before the native call is made.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_TableCellMergeCellsRight(IntPtr cell, IntPtr num, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_TableCellMergeCellsDown(IntPtr cell, IntPtr num, ref IntPtr result);
  /// <summary>
  /// Sets the cell fill colour as three byte channels, with no thickness parameter, unlike
  /// TRN_TableCellSetBorder.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_TableCellSetBackgroundColor(IntPtr cell, byte red, byte green, byte blue);
  [DllImport("trn")] public static extern IntPtr TRN_TableCellSetBorder(IntPtr cell, double thickness, byte red, byte green, byte blue);
  [DllImport("trn")] public static extern IntPtr TRN_TableCellGetBorderThickness(IntPtr cell, ref double result);
  /// <summary>
  /// The alignment enums start at 1 (e_top and e_left are 1), so a zero in the ref result would
  /// match no named member. The getters seed e_top and e_left.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_TableCellSetVerticalAlignment(IntPtr cell, pdftron.Layout.TableCell.CellAlignmentVertical val);
  [DllImport("trn")] public static extern IntPtr TRN_TableCellGetVerticalAlignment(IntPtr cell, ref pdftron.Layout.TableCell.CellAlignmentVertical result);
  [DllImport("trn")] public static extern IntPtr TRN_TableCellSetHorizontalAlignment(IntPtr cell, pdftron.Layout.TableCell.CellAlignmentHorizontal val);
  [DllImport("trn")] public static extern IntPtr TRN_TableCellGetHorizontalAlignment(IntPtr cell, ref pdftron.Layout.TableCell.CellAlignmentHorizontal result);
  /// <summary>
  /// Height is in points. The wrapper's documentation states that a value below the table's default
  /// row height is replaced by that default.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_TableCellSetHeight(IntPtr cell, double val);
  [DllImport("trn")] public static extern IntPtr TRN_TableCellGetHeight(IntPtr cell, ref double result);
  /// <summary>
  /// Width is a span measured in columns, passed as a double even though the wrapper's
  /// documentation requires a positive whole number.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_TableCellSetWidth(IntPtr cell, double val);
  [DllImport("trn")] public static extern IntPtr TRN_TableCellGetWidth(IntPtr cell, ref double result);
  [DllImport("trn")] public static extern IntPtr TRN_TextRunSetText(IntPtr run, IntPtr text);
  /// <summary>
  /// Writes a new UString handle into the ref parameter. TextRun.GetText passes the mp_impl field
  /// of a fresh UString and converts it after REX succeeds.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_TextRunGetText(IntPtr run, ref IntPtr result);
  /// <summary>
  /// element is TextStyledElement.m_impl. For ContentElement.GetTextStyledElement this is the
  /// element handle u itself, so styling applies to that element. For List.GetLabelStyle it is the
  /// label style handle.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_TextStyledElementSetFontFace(IntPtr element, IntPtr font_name);
  /// <summary>
  /// The font name returns as a UString handle. TextStyledElement.GetFontFace converts it and then
  /// destroys it.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_TextStyledElementGetFontFace(IntPtr element, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_TextStyledElementSetFontSize(IntPtr element, double font_size);
  [DllImport("trn")] public static extern IntPtr TRN_TextStyledElementGetFontSize(IntPtr element, ref double result);
  [DllImport("trn")] public static extern IntPtr TRN_TextStyledElementSetItalic(IntPtr element, [MarshalAs(UnmanagedType.U1)] bool val);
  [DllImport("trn")] public static extern IntPtr TRN_TextStyledElementIsItalic(IntPtr element, [MarshalAs(UnmanagedType.U1)] ref bool result);
  [DllImport("trn")] public static extern IntPtr TRN_TextStyledElementSetBold(IntPtr element, [MarshalAs(UnmanagedType.U1)] bool val);
  [DllImport("trn")] public static extern IntPtr TRN_TextStyledElementIsBold(IntPtr element, [MarshalAs(UnmanagedType.U1)] ref bool result);
  /// <summary>
  /// Text colour and background colour take the same three byte channels and no alpha value.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_TextStyledElementSetTextColor(IntPtr element, byte red, byte green, byte blue);
  [DllImport("trn")] public static extern IntPtr TRN_TextStyledElementSetBackgroundColor(IntPtr element, byte red, byte green, byte blue);

  // PDF jobs
  [DllImport("trn")] public static extern IntPtr TRN_FindReplaceFindReplaceTextWithOptsObj(IntPtr doc, IntPtr from, IntPtr to, IntPtr options);
  /// <summary>
  /// The report of sanitizable content comes back as a handle through result.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_SanitizerGetSanitizableContent(IntPtr doc, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_SanitizerSanitizeDocumentWithOptsObj(IntPtr doc, IntPtr options);
  [DllImport("trn")] public static extern IntPtr TRN_TransPDFExtractXLIFFWithOptsObj(IntPtr doc, IntPtr output_xliff, IntPtr options);
  /// <summary>
  /// The WithFilter variants take stream handles in place of file path handles.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_TransPDFExtractXLIFFWithFilterWithOptsObj(IntPtr doc, IntPtr output_stream, IntPtr options);
  [DllImport("trn")] public static extern IntPtr TRN_TransPDFApplyXLIFFWithOptsObj(IntPtr doc, IntPtr incoming_xliff, IntPtr options);
  [DllImport("trn")] public static extern IntPtr TRN_TransPDFApplyXLIFFWithFilterWithOptsObj(IntPtr doc, IntPtr incoming_xliff, IntPtr options);
  [DllImport("trn")] public static extern IntPtr TRN_PDFUAConformanceCreate(ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_PDFUAConformanceDestroy(IntPtr impl);
  /// <summary>
  /// options is a TRN_OptionBase struct passed by value, unlike the IntPtr options handles of the
  /// other job calls.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_PDFUAConformanceAutoConvert(IntPtr impl, IntPtr src_file, IntPtr dest_file, TRN_OptionBase options);

  // Add-on modules
  [DllImport("trn")] public static extern IntPtr TRN_DataExtractionModuleIsModuleAvailable(pdftron.PDF.DataExtractionModule.DataExtractionEngine engine, [MarshalAs(UnmanagedType.U1)] ref bool result);
  /// <summary>
  /// Returns the extracted data as a handle through result, whereas the next call writes it to the
  /// output file named by its handle.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_DataExtractionModuleExtractDataAsStringWithOptsObj(IntPtr input_pdf_file, pdftron.PDF.DataExtractionModule.DataExtractionEngine engine, IntPtr options, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_DataExtractionModuleExtractDataWithOptsObj(IntPtr input_pdf_file, IntPtr output_json_file, pdftron.PDF.DataExtractionModule.DataExtractionEngine engine, IntPtr options);
  [DllImport("trn")] public static extern IntPtr TRN_DataExtractionModuleExtractToXLSXWithOptsObj(IntPtr input_pdf_file, IntPtr output_xlsx_file, IntPtr options);
  [DllImport("trn")] public static extern IntPtr TRN_DataExtractionModuleExtractToXLSXWithFilterAndOptsObj(IntPtr input_pdf_file, IntPtr output_xlsx_stream, IntPtr options);
  [DllImport("trn")] public static extern IntPtr TRN_DataExtractionModuleDetectAndAddFormFieldsToPDFWithOptsObj(IntPtr doc, IntPtr options);
  [DllImport("trn")] public static extern IntPtr TRN_HandwritingICRModuleIsModuleAvailable([MarshalAs(UnmanagedType.U1)] ref bool result);
  [DllImport("trn")] public static extern IntPtr TRN_HandwritingICRModuleGetICRJsonFromPDFWithOptsObj(IntPtr doc, IntPtr options, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_HandwritingICRModuleProcessPDFWithOptsObj(IntPtr doc, IntPtr options);
  [DllImport("trn")] public static extern IntPtr TRN_HandwritingICRModuleApplyICRJsonToPDF(IntPtr doc, IntPtr json);
  [DllImport("trn")] public static extern IntPtr TRN_PrintToPdfModuleIsModuleAvailable([MarshalAs(UnmanagedType.U1)] ref bool result);
  [DllImport("trn")] public static extern IntPtr TRN_PrintToPdfModulePrintToPdf(IntPtr doc, IntPtr file_to_print, IntPtr options);
  /// <summary>
  /// An IntPtr[] marshals as a pointer to its first element. count gives its length as a
  /// pointer-width value, since the native side cannot see the array bounds.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_PrintToPdfModulePrintToPdfWithArray(IntPtr doc, IntPtr[] files_to_print, IntPtr count, IntPtr options);

  // Timestamping
  [DllImport("trn")] public static extern IntPtr TRN_VerificationOptionsCreate(ref IntPtr result);
  /// <summary>
  /// The certificate bytes are a pointer with a pointer-width size. The caller must keep that
  /// buffer valid until the call returns.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_VerificationOptionsAddTrustedCertificate(IntPtr opts, IntPtr buf, IntPtr buf_size);
  [DllImport("trn")] public static extern IntPtr TRN_VerificationOptionsDestroy(IntPtr opts);
  [DllImport("trn")] public static extern IntPtr TRN_TimestampingConfigurationCreateFromURL(IntPtr url, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_TimestampingConfigurationSetTimestampAuthorityServerURL(IntPtr config, IntPtr url);
  /// <summary>
  /// The username and password are passed as IntPtr string handles.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_TimestampingConfigurationSetTimestampAuthorityServerUsername(IntPtr config, IntPtr username);
  [DllImport("trn")] public static extern IntPtr TRN_TimestampingConfigurationSetTimestampAuthorityServerPassword(IntPtr config, IntPtr password);
  /// <summary>
  /// Whether a nonce is used is a one-byte bool passed by value.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_TimestampingConfigurationSetUseNonce(IntPtr config, [MarshalAs(UnmanagedType.U1)] bool use_nonce);
  /// <summary>
  /// Takes a configuration handle and a verification options handle, and writes a result handle
  /// that the TRN_TimestampingResult calls read and TRN_TimestampingResultDestroy frees.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_TimestampingConfigurationTestConfiguration(IntPtr config, IntPtr opts, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_TimestampingConfigurationDestroy(IntPtr config);
  [DllImport("trn")] public static extern IntPtr TRN_TimestampingResultGetStatus(IntPtr result, [MarshalAs(UnmanagedType.U1)] ref bool status);
  [DllImport("trn")] public static extern IntPtr TRN_TimestampingResultGetString(IntPtr result, ref IntPtr str);
  /// <summary>
  /// Each Has call reports through a one-byte bool. It is paired by name with the Get call that
  /// returns the matching handle.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_TimestampingResultHasResponseVerificationResult(IntPtr result, [MarshalAs(UnmanagedType.U1)] ref bool has);
  [DllImport("trn")] public static extern IntPtr TRN_TimestampingResultGetResponseVerificationResult(IntPtr result, ref IntPtr verification);
  [DllImport("trn")] public static extern IntPtr TRN_TimestampingResultGetData(IntPtr result, ref IntPtr data);
  [DllImport("trn")] public static extern IntPtr TRN_TimestampingResultDestroy(IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_EmbeddedTimestampVerificationResultGetVerificationStatus(IntPtr impl, [MarshalAs(UnmanagedType.U1)] ref bool result);
  /// <summary>
  /// Each status is available twice: as a pointer-width value and, through the AsString variant, as
  /// a string handle.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_EmbeddedTimestampVerificationResultGetCMSDigestStatus(IntPtr impl, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_EmbeddedTimestampVerificationResultGetMessageImprintDigestStatus(IntPtr impl, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_EmbeddedTimestampVerificationResultGetTrustStatus(IntPtr impl, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_EmbeddedTimestampVerificationResultGetCMSDigestStatusAsString(IntPtr impl, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_EmbeddedTimestampVerificationResultGetMessageImprintDigestStatusAsString(IntPtr impl, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_EmbeddedTimestampVerificationResultGetTrustStatusAsString(IntPtr impl, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_EmbeddedTimestampVerificationResultHasTrustVerificationResult(IntPtr impl, [MarshalAs(UnmanagedType.U1)] ref bool result);
  [DllImport("trn")] public static extern IntPtr TRN_EmbeddedTimestampVerificationResultGetTrustVerificationResult(IntPtr impl, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_EmbeddedTimestampVerificationResultGetCMSSignatureDigestAlgorithm(IntPtr impl, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_EmbeddedTimestampVerificationResultGetMessageImprintDigestAlgorithm(IntPtr impl, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_EmbeddedTimestampVerificationResultGetUnsupportedFeatures(IntPtr impl, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_EmbeddedTimestampVerificationResultDestroy(IntPtr impl);
  [DllImport("trn")] public static extern IntPtr TRN_TrustVerificationResultWasSuccessful(IntPtr impl, [MarshalAs(UnmanagedType.U1)] ref bool result);
  [DllImport("trn")] public static extern IntPtr TRN_TrustVerificationResultGetResultString(IntPtr impl, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_TrustVerificationResultDestroy(IntPtr impl);

  // DOCX compare
  [DllImport("trn")] public static extern IntPtr NORTEZO_DOCXCompareCompare(IntPtr original_docx_path, IntPtr revised_docx_path, IntPtr output_path, pdftronprivate.nortezo.NORTEZO_OptionBase options, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr NORTEZO_DOCXCompareCompareWithFilter(IntPtr original_docx_stream, IntPtr revised_docx_stream, IntPtr output_stream, pdftronprivate.nortezo.NORTEZO_OptionBase options, ref IntPtr result);
  /// <summary>
  /// The three result queries each report a single one-byte bool.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr NORTEZO_DOCXCompareResultDifferencesDetected(IntPtr result, [MarshalAs(UnmanagedType.U1)] ref bool detected);
  [DllImport("trn")] public static extern IntPtr NORTEZO_DOCXCompareResultOriginalContainsTrackedChanges(IntPtr result, [MarshalAs(UnmanagedType.U1)] ref bool contains);
  [DllImport("trn")] public static extern IntPtr NORTEZO_DOCXCompareResultRevisedContainsTrackedChanges(IntPtr result, [MarshalAs(UnmanagedType.U1)] ref bool contains);
  [DllImport("trn")] public static extern IntPtr NORTEZO_DOCXCompareResultDestroy(IntPtr result);

  // Fonts and shaped text
  [DllImport("trn")] public static extern IntPtr TRN_FontCreateCIDTrueTypeFont(IntPtr doc, IntPtr font_path, ref IntPtr result);
  /// <summary>
  /// Shapes the text handle with the given font and returns a shaped-text handle, which is freed
  /// with TRN_ShapedTextDestroy.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_FontGetShapedText(IntPtr font, IntPtr text, ref IntPtr result);
  [DllImport("trn")] public static extern IntPtr TRN_ShapedTextGetScale(IntPtr impl, ref double result);
  [DllImport("trn")] public static extern IntPtr TRN_ShapedTextGetShapingStatus(IntPtr impl, ref pdftron.PDF.ShapedText.ShapingStatus result);
  [DllImport("trn")] public static extern IntPtr TRN_ShapedTextGetFailureReason(IntPtr impl, ref pdftron.PDF.ShapedText.FailureReason result);
  [DllImport("trn")] public static extern IntPtr TRN_ShapedTextGetText(IntPtr impl, ref IntPtr result);
  /// <summary>
  /// The glyph count crosses as an int, while the per-glyph calls below take a uint index, so a
  /// loop over the glyphs converts between the two.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_ShapedTextGetNumGlyphs(IntPtr impl, ref int result);
  [DllImport("trn")] public static extern IntPtr TRN_ShapedTextGetGlyph(IntPtr impl, uint index, ref uint result);
  /// <summary>
  /// The X and Y positions are doubles, read one glyph at a time by index.
  /// </summary>
  [DllImport("trn")] public static extern IntPtr TRN_ShapedTextGetGlyphXPos(IntPtr impl, uint index, ref double result);
  [DllImport("trn")] public static extern IntPtr TRN_ShapedTextGetGlyphYPos(IntPtr impl, uint index, ref double result);
  [DllImport("trn")] public static extern IntPtr TRN_ShapedTextDestroy(IntPtr impl);
}

}
