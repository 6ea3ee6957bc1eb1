// Stands in for the engine's crypto area on OpenSSL: digests, signing a digest with a PKCS#12
// key, X.509 certificates and their names and extensions, object identifiers and algorithm
// identifiers. Leaves out certificate chain building and revocation.
#include "engine.h"
#include <openssl/err.h>
#include <openssl/evp.h>
#include <openssl/pem.h>
#include <openssl/pkcs12.h>
#include <openssl/x509v3.h>
#include <cstring>
#include <ctime>

typedef std::vector<uint32_t> Arcs;
struct Pss;
struct AlgId { Arcs oid; std::shared_ptr<Pss> params; };
struct Pss { AlgId digest, mgf; uint32_t salt = 20, trailer = 1; };
struct Atv { Arcs oid; std::string value; };
struct Name { std::vector<Atv> atvs; };
struct Ext { Arcs oid; bool critical; std::string text, data; };
struct Cert { X509* x; ~Cert() { X509_free(x); } };

static const Arcs predefined[] = {
    {2, 5, 4, 3}, {2, 5, 4, 4}, {2, 5, 4, 6}, {2, 5, 4, 7}, {2, 5, 4, 8}, {2, 5, 4, 9}, {2, 5, 4, 10},
    {2, 5, 4, 11}, {1, 3, 14, 3, 2, 26}, {2, 16, 840, 1, 101, 3, 4, 2, 1}, {2, 16, 840, 1, 101, 3, 4, 2, 2},
    {2, 16, 840, 1, 101, 3, 4, 2, 3}, {1, 3, 36, 3, 2, 1}, {1, 2, 840, 113549, 1, 1, 1},
    {1, 2, 840, 113549, 1, 1, 10}, {1, 2, 840, 113549, 1, 1, 8}};

static const Arcs& predefined_oid(int i) {
    if (i < 0 || i >= (int)(sizeof predefined / sizeof predefined[0])) error("Unknown predefined object identifier");
    return predefined[i];
}
static const EVP_MD* digest_md(int type) {
    static const char* names[] = {"SHA1", "SHA256", "SHA384", "SHA512", "RIPEMD160"};
    if (type < 0 || type > 4) error("Unknown digest algorithm");
    const EVP_MD* md = EVP_get_digestbyname(names[type]);
    if (!md) error(std::string("Digest not available: ") + names[type]);
    return md;
}
static const Arcs& digest_oid(int type) { digest_md(type); return predefined_oid(8 + type); }

// what, with the latest OpenSSL error; the queue is cleared so that no later error reads it.
static std::string openssl_error(const std::string& what) {
    char buf[256] = "";
    ERR_error_string_n(ERR_peek_last_error(), buf, sizeof buf);
    ERR_clear_error();
    return what + (buf[0] ? std::string(": ") + buf : "");
}
static Arcs obj_arcs(const ASN1_OBJECT* obj) {
    char buf[256];
    OBJ_obj2txt(buf, sizeof buf, obj, 1);
    Arcs arcs;
    for (char* p = buf; *p;) { arcs.push_back(strtoul(p, &p, 10)); if (*p == '.') p++; }
    return arcs;
}
static std::string bio_text(BIO* bio) {
    char* data;
    long n = BIO_get_mem_data(bio, &data);
    std::string s(data, n);
    BIO_free(bio);
    return s;
}

static std::string digest(int type, const void* data, size_t size) {
    unsigned char out[EVP_MAX_MD_SIZE];
    unsigned int n = 0;
    if (!EVP_Digest(data, size, out, &n, digest_md(type), nullptr)) error(openssl_error("Digest failed"));
    return std::string((char*)out, n);
}

API NORTEZO_DigestAlgorithmCalculateDigest(int type, const void* msg, size_t size, void** result) {
    TRY(*result = bytes_vec(digest(type, msg, size), false));
}

static std::string sign_digest(const void* dig, size_t dig_size, int type, const std::string& p12_bytes,
                               const std::string& password) {
    const unsigned char* p = (const unsigned char*)p12_bytes.data();
    PKCS12* p12 = d2i_PKCS12(nullptr, &p, p12_bytes.size());
    if (!p12) error(openssl_error("Not a PKCS#12 file"));
    EVP_PKEY* key = nullptr;
    X509* cert = nullptr;
    int ok = PKCS12_parse(p12, password.c_str(), &key, &cert, nullptr);
    PKCS12_free(p12);
    X509_free(cert);
    if (!ok || !key) error(openssl_error("Cannot read the PKCS#12 key (wrong password?)"));
    EVP_PKEY_CTX* ctx = EVP_PKEY_CTX_new(key, nullptr);
    size_t n = 0;
    std::string sig;
    ok = ctx && EVP_PKEY_sign_init(ctx) > 0 && EVP_PKEY_CTX_set_signature_md(ctx, digest_md(type)) > 0 &&
         EVP_PKEY_sign(ctx, nullptr, &n, (const unsigned char*)dig, dig_size) > 0;
    if (ok) {
        sig.resize(n);
        ok = EVP_PKEY_sign(ctx, (unsigned char*)&sig[0], &n, (const unsigned char*)dig, dig_size) > 0;
        sig.resize(n);
    }
    EVP_PKEY_CTX_free(ctx);
    EVP_PKEY_free(key);
    if (!ok) error(openssl_error("Signing failed"));
    return sig;
}

API NORTEZO_DigestAlgorithmSignDigest(const void* dig, size_t dig_size, int type, void* path, void* password,
                                      void** result) {
    TRY(*result = bytes_vec(sign_digest(dig, dig_size, type, read_file(str(path)), str(password)), false));
}
API NORTEZO_DigestAlgorithmSignDigestWithKeyfileBuffer(const void* dig, size_t dig_size, int type, const char* buf,
                                                       size_t buf_size, void* password, void** result) {
    TRY(*result = bytes_vec(sign_digest(dig, dig_size, type, std::string(buf, buf_size), str(password)), false));
}

API TRN_ObjectIdentifierCreateFromPredefined(int oid, void** result) { TRY(*result = new Arcs(predefined_oid(oid))); }
API TRN_ObjectIdentifierCreateFromIntArray(const int32_t* values, int count, void** result) {
    TRY(auto arcs = new Arcs(values, values + count); for (auto& a : *arcs) a &= 0x7FFFFFFF; *result = arcs);
}
API TRN_ObjectIdentifierCreateFromDigestAlgorithm(int type, void** result) { TRY(*result = new Arcs(digest_oid(type))); }
API TRN_ObjectIdentifierGetRawValue(Arcs* oid, void** result) {
    TRY(*result = vals_vec(std::vector<intptr_t>(oid->begin(), oid->end())));
}
API TRN_ObjectIdentifierDestroy(Arcs* oid) { TRY(delete oid); }

static AlgId alg_id(const Arcs& oid, Pss* params) {
    return AlgId{oid, params ? std::make_shared<Pss>(*params) : nullptr};
}
API TRN_AlgorithmIdentifierCreateFromPredefined(int oid, void** result) { TRY(*result = new AlgId(alg_id(predefined_oid(oid), nullptr))); }
API TRN_AlgorithmIdentifierCreateFromObjectIdentifier(Arcs* oid, void** result) { TRY(*result = new AlgId(alg_id(*oid, nullptr))); }
API TRN_AlgorithmIdentifierCreateFromDigestAlgorithm(int type, void** result) { TRY(*result = new AlgId(alg_id(digest_oid(type), nullptr))); }
API TRN_AlgorithmIdentifierCreateFromPredefinedAndParams(int oid, Pss* params, void** result) {
    TRY(*result = new AlgId(alg_id(predefined_oid(oid), params)));
}
API TRN_AlgorithmIdentifierCreateFromObjectIdentifierAndParams(Arcs* oid, Pss* params, void** result) {
    TRY(*result = new AlgId(alg_id(*oid, params)));
}
API TRN_AlgorithmIdentifierCreateFromDigestAlgorithmAndParams(int type, Pss* params, void** result) {
    TRY(*result = new AlgId(alg_id(digest_oid(type), params)));
}
API TRN_AlgorithmIdentifierDestroy(AlgId* id) { TRY(delete id); }
API TRN_AlgorithmParamsDestroy(Pss* params) { TRY(delete params); }

API TRN_RSASSAPSSParamsCreate(void** result) {
    TRY(*result = new Pss{alg_id(digest_oid(0), nullptr), alg_id(predefined_oid(15), nullptr)});
}
API TRN_RSASSAPSSParamsCreateFromAlgoIdAndSaltLen(AlgId* digest_id, uint32_t salt, void** result) {
    TRY(*result = new Pss{*digest_id, alg_id(predefined_oid(15), nullptr), salt});
}
API TRN_RSASSAPSSParamsGetDigestAlgorithm(Pss* p, void** result) { TRY(*result = new AlgId(p->digest)); }
API TRN_RSASSAPSSParamsGetMaskGenAlgorithm(Pss* p, void** result) { TRY(*result = new AlgId(p->mgf)); }
API TRN_RSASSAPSSParamsGetSaltLength(Pss* p, uint32_t* result) { TRY(*result = p->salt); }
API TRN_RSASSAPSSParamsGetTrailerField(Pss* p, uint32_t* result) { TRY(*result = p->trailer); }
API TRN_RSASSAPSSParamsSetDigestAlgorithm(Pss* p, AlgId* value) { TRY(p->digest = *value); }
API TRN_RSASSAPSSParamsSetMaskGenAlgorithm(Pss* p, AlgId* value) { TRY(p->mgf = *value); }
API TRN_RSASSAPSSParamsSetSaltLength(Pss* p, uint32_t value) { TRY(p->salt = value); }
API TRN_RSASSAPSSParamsSetTrailerField(Pss* p, uint32_t value) { TRY(p->trailer = value); }

X509* parse_certificate(const std::string& bytes) {
    const unsigned char* p = (const unsigned char*)bytes.data();
    X509* x = d2i_X509(nullptr, &p, bytes.size());
    if (!x) {
        BIO* bio = BIO_new_mem_buf(bytes.data(), bytes.size());
        x = PEM_read_bio_X509(bio, nullptr, nullptr, nullptr);
        BIO_free(bio);
    }
    if (!x) error(openssl_error("Not an X.509 certificate"));
    return x;
}

API TRN_X509CertificateCreateFromFile(void* path, void** result) { TRY(*result = new Cert{parse_certificate(read_file(str(path)))}); }
API TRN_X509CertificateCreateFromBuffer(const char* buf, size_t size, void** result) {
    TRY(*result = new Cert{parse_certificate(std::string(buf, size))});
}
API TRN_X509CertificateDestroy(Cert* c) { TRY(delete c); }

static Name* name(const X509_NAME* n) {
    auto ret = new Name;
    for (int i = 0; i < X509_NAME_entry_count(n); i++) {
        const X509_NAME_ENTRY* e = X509_NAME_get_entry(n, i);
        unsigned char* utf = nullptr;
        int len = ASN1_STRING_to_UTF8(&utf, X509_NAME_ENTRY_get_data(e));
        ret->atvs.push_back({obj_arcs(X509_NAME_ENTRY_get_object(e)), len >= 0 ? std::string((char*)utf, len) : ""});
        OPENSSL_free(utf);
    }
    return ret;
}
API TRN_X509CertificateGetIssuerField(Cert* c, void** result) { TRY(*result = name(X509_get_issuer_name(c->x))); }
API TRN_X509CertificateGetSubjectField(Cert* c, void** result) { TRY(*result = name(X509_get_subject_name(c->x))); }

static intptr_t epoch(const ASN1_TIME* t) {
    struct tm tm = {};
    if (!ASN1_TIME_to_tm(t, &tm)) error("Bad certificate time");
    return timegm(&tm);
}
API TRN_X509CertificateGetNotBeforeEpochTime(Cert* c, intptr_t* result) { TRY(*result = epoch(X509_get0_notBefore(c->x))); }
API TRN_X509CertificateGetNotAfterEpochTime(Cert* c, intptr_t* result) { TRY(*result = epoch(X509_get0_notAfter(c->x))); }
API TRN_X509CertificateGetRawX509VersionNumber(Cert* c, intptr_t* result) { TRY(*result = X509_get_version(c->x)); }
API TRN_X509CertificateToString(Cert* c, void** result) {
    TRY(BIO* bio = BIO_new(BIO_s_mem()); X509_print(bio, c->x); *result = ustr(bio_text(bio)));
}
API TRN_X509CertificateGetFingerprint(Cert* c, intptr_t* type, void** result) {
    TRY(unsigned char md[EVP_MAX_MD_SIZE]; unsigned int n = 0;
        if (!X509_digest(c->x, digest_md((int)*type), md, &n)) error(openssl_error("Fingerprint failed"));
        std::string hex;
        char b[3];
        for (unsigned i = 0; i < n; i++) { snprintf(b, sizeof b, "%02x", md[i]); hex += b; }
        *result = ustr(hex));
}
API TRN_X509CertificateGetSerialNumber(Cert* c, void** result) {
    TRY(const ASN1_INTEGER* s = X509_get0_serialNumber(c->x);
        *result = bytes_vec(std::string((const char*)ASN1_STRING_get0_data(s), ASN1_STRING_length(s)), true));
}
API TRN_X509CertificateGetExtensions(Cert* c, void** result) {
    TRY(std::vector<intptr_t> exts;
        for (int i = 0; i < X509_get_ext_count(c->x); i++) {
            X509_EXTENSION* e = X509_get_ext(c->x, i);
            BIO* bio = BIO_new(BIO_s_mem());
            if (!X509V3_EXT_print(bio, e, 0, 0)) ASN1_STRING_print(bio, X509_EXTENSION_get_data(e));
            const ASN1_OCTET_STRING* d = X509_EXTENSION_get_data(e);
            exts.push_back((intptr_t) new Ext{obj_arcs(X509_EXTENSION_get_object(e)), X509_EXTENSION_get_critical(e) > 0,
                                              bio_text(bio), std::string((const char*)ASN1_STRING_get0_data(d), ASN1_STRING_length(d))});
        }
        *result = vals_vec(exts));
}
API TRN_X509CertificateGetData(Cert* c, void** result) {
    TRY(unsigned char* der = nullptr; int n = i2d_X509(c->x, &der);
        if (n < 0) error(openssl_error("Encoding failed"));
        *result = bytes_vec(std::string((char*)der, n), true);
        OPENSSL_free(der));
}

API TRN_X509ExtensionIsCritical(Ext* e, bool* result) { TRY(*result = e->critical); }
API TRN_X509ExtensionGetObjectIdentifier(Ext* e, void** result) { TRY(*result = new Arcs(e->oid)); }
API TRN_X509ExtensionToString(Ext* e, void** result) { TRY(*result = ustr(e->text)); }
API TRN_X509ExtensionGetData(Ext* e, void** result) {
    TRY(*result = vals_vec(std::vector<intptr_t>(e->data.begin(), e->data.end())));
}
API TRN_X509ExtensionDestroy(Ext* e) { TRY(delete e); }

API TRN_X501DistinguishedNameHasAttribute(Name* n, Arcs* oid, bool* result) {
    TRY(*result = false; for (auto& a : n->atvs) *result |= a.oid == *oid);
}
API TRN_X501DistinguishedNameGetStringValuesForAttribute(Name* n, Arcs* oid, void** result) {
    TRY(std::vector<intptr_t> vals;
        for (auto& a : n->atvs) if (a.oid == *oid) vals.push_back((intptr_t)ustr(a.value));
        *result = vals_vec(vals));
}
API TRN_X501DistinguishedNameGetAllAttributesAndValues(Name* n, void** result) {
    TRY(std::vector<intptr_t> vals;
        for (auto& a : n->atvs) vals.push_back((intptr_t) new Atv(a));
        *result = vals_vec(vals));
}
API TRN_X501DistinguishedNameDestroy(Name* n) { TRY(delete n); }
API TRN_X501AttributeTypeAndValueGetAttributeTypeOID(Atv* a, void** result) { TRY(*result = new Arcs(a->oid)); }
API TRN_X501AttributeTypeAndValueGetStringValue(Atv* a, void** result) { TRY(*result = ustr(a->value)); }
API TRN_X501AttributeTypeAndValueDestroy(Atv* a) { TRY(delete a); }
