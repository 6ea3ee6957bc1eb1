// Stands in for the engine's timestamping client on OpenSSL's TS functions and libcurl: a fresh
// SHA-256 digest is sent as an RFC 3161 request (with a nonce if set, basic auth if a user is
// set) and the answer is checked: PKI status, nonce, message imprint, the CMS signature, and the
// signer's trust against the verification options' trusted certificates. Leaves out revocation
// checks and timestamps embedded in documents.
#include "engine.h"
#include <curl/curl.h>
#include <openssl/cms.h>
#include <openssl/err.h>
#include <openssl/rand.h>
#include <openssl/ts.h>
#include <openssl/x509v3.h>

X509* parse_certificate(const std::string& bytes);

struct Config { std::string url, user, password; bool nonce = false; };
struct Trust { std::vector<std::string> certs; };
struct TrustResult { bool ok; std::string text; };
enum { DIGEST_INVALID, DIGEST_VERIFIED, DIGEST_DISABLED, NO_DIGEST_STATUS };
enum { TRUST_VERIFIED, UNTRUSTED, TRUST_DISABLED, NO_TRUST_STATUS };
struct Verification {
    int cms = NO_DIGEST_STATUS, imprint = NO_DIGEST_STATUS, trust = NO_TRUST_STATUS, cms_alg = 5, imprint_alg = 5;
    std::shared_ptr<TrustResult> trust_result;
    std::vector<std::string> unsupported;
};
struct Result { bool status = false; std::string text, request; std::shared_ptr<Verification> verification; };

API TRN_VerificationOptionsCreate(void** result) { TRY(*result = new Trust); }
API TRN_VerificationOptionsAddTrustedCertificate(Trust* t, const char* buf, size_t size) {
    TRY(std::string der(buf, size); X509_free(parse_certificate(der)); t->certs.push_back(der));
}
API TRN_VerificationOptionsDestroy(Trust* t) { TRY(delete t); }

API TRN_TimestampingConfigurationCreateFromURL(void* url, void** result) { TRY(*result = new Config{str(url)}); }
API TRN_TimestampingConfigurationSetTimestampAuthorityServerURL(Config* c, void* v) { TRY(c->url = str(v)); }
API TRN_TimestampingConfigurationSetTimestampAuthorityServerUsername(Config* c, void* v) { TRY(c->user = str(v)); }
API TRN_TimestampingConfigurationSetTimestampAuthorityServerPassword(Config* c, void* v) { TRY(c->password = str(v)); }
API TRN_TimestampingConfigurationSetUseNonce(Config* c, bool v) { TRY(c->nonce = v); }
API TRN_TimestampingConfigurationDestroy(Config* c) { TRY(delete c); }

static int digest_type(int nid) {
    switch (nid) {
        case NID_sha1: return 0;
        case NID_sha256: return 1;
        case NID_sha384: return 2;
        case NID_sha512: return 3;
        case NID_ripemd160: return 4;
        default: return 5;
    }
}
static size_t collect(char* data, size_t size, size_t n, void* out) {
    static_cast<std::string*>(out)->append(data, size * n);
    return size * n;
}
static std::string der(TS_REQ* req) {
    unsigned char* buf = nullptr;
    int n = i2d_TS_REQ(req, &buf);
    std::string s((char*)buf, n > 0 ? n : 0);
    OPENSSL_free(buf);
    return s;
}

// Checks a granted response's token against the request and the trusted certificates.
static void verify(Result& r, Trust* trust, TS_RESP* resp, const std::string& digest, const ASN1_INTEGER* nonce) {
    auto v = r.verification = std::make_shared<Verification>();
    PKCS7* token = TS_RESP_get_token(resp);
    TS_TST_INFO* info = TS_RESP_get_tst_info(resp);
    if (!token || !info) { r.text += "The response holds no timestamp token\n"; return; }
    TS_MSG_IMPRINT* imprint = TS_TST_INFO_get_msg_imprint(info);
    ASN1_OCTET_STRING* imprint_digest = TS_MSG_IMPRINT_get_msg(imprint);
    v->imprint_alg = digest_type(OBJ_obj2nid(TS_MSG_IMPRINT_get_algo(imprint)->algorithm));
    v->imprint = std::string((char*)ASN1_STRING_get0_data(imprint_digest), ASN1_STRING_length(imprint_digest)) == digest && v->imprint_alg == 1
                     ? DIGEST_VERIFIED : DIGEST_INVALID;
    if (v->imprint != DIGEST_VERIFIED) r.text += "The message imprint does not match the request\n";
    const ASN1_INTEGER* got_nonce = TS_TST_INFO_get_nonce(info);
    if (nonce && !got_nonce) v->unsupported.push_back("The response lacks the nonce that was requested");
    bool nonce_differs = nonce && got_nonce && ASN1_INTEGER_cmp(nonce, got_nonce);
    if (nonce_differs) r.text += "The response's nonce does not match the request\n";
    if (!TS_TST_INFO_get_accuracy(info)) v->unsupported.push_back("The response gives no accuracy");

    unsigned char* token_der = nullptr;
    int n = i2d_PKCS7(token, &token_der);
    const unsigned char* p = token_der;
    CMS_ContentInfo* cms = n > 0 ? d2i_CMS_ContentInfo(nullptr, &p, n) : nullptr;
    OPENSSL_free(token_der);
    STACK_OF(X509)* signers = nullptr;
    if (cms) {
        v->cms = CMS_verify(cms, nullptr, nullptr, nullptr, nullptr, CMS_NO_SIGNER_CERT_VERIFY | CMS_BINARY) == 1 ? DIGEST_VERIFIED : DIGEST_INVALID;
        ERR_clear_error();
        signers = CMS_get0_signers(cms);
        STACK_OF(CMS_SignerInfo)* infos = CMS_get0_SignerInfos(cms);
        if (sk_CMS_SignerInfo_num(infos) > 0) {
            X509_ALGOR *dig = nullptr, *sig = nullptr;
            CMS_SignerInfo_get0_algs(sk_CMS_SignerInfo_value(infos, 0), nullptr, nullptr, &dig, &sig);
            if (dig) v->cms_alg = digest_type(OBJ_obj2nid(dig->algorithm));
        }
    }
    X509* signer = signers && sk_X509_num(signers) ? sk_X509_value(signers, 0) : nullptr;
    if (v->cms != DIGEST_VERIFIED) r.text += "The token's CMS signature does not verify\n";
    if (!signer) {
        v->unsupported.push_back("The response does not include the signer's certificate");
    } else {
        X509_STORE* store = X509_STORE_new();
        for (auto& c : trust->certs) { X509* x = parse_certificate(c); X509_STORE_add_cert(store, x); X509_free(x); }
        X509_STORE_CTX* ctx = X509_STORE_CTX_new();
        X509_STORE_CTX_init(ctx, store, signer, CMS_get1_certs(cms));
        X509_STORE_CTX_set_purpose(ctx, X509_PURPOSE_TIMESTAMP_SIGN);
        bool ok = X509_verify_cert(ctx) == 1;
        std::string why = ok ? "The signer's certificate is trusted" : std::string("The signer's certificate is not trusted: ") +
                              X509_verify_cert_error_string(X509_STORE_CTX_get_error(ctx));
        sk_X509_pop_free(X509_STORE_CTX_get0_untrusted(ctx), X509_free);
        X509_STORE_CTX_free(ctx);
        X509_STORE_free(store);
        v->trust = ok ? TRUST_VERIFIED : UNTRUSTED;
        v->trust_result = std::make_shared<TrustResult>(TrustResult{ok, why});
        r.text += why + "\n";
    }
    sk_X509_free(signers);
    CMS_ContentInfo_free(cms);
    r.status = v->imprint == DIGEST_VERIFIED && v->cms == DIGEST_VERIFIED && !nonce_differs;
}

static void test(Result& r, Config* c, Trust* trust) {
    unsigned char random[32], digest[32];
    RAND_bytes(random, sizeof random);
    SHA256(random, sizeof random, digest);
    TS_REQ* req = TS_REQ_new();
    TS_MSG_IMPRINT* imprint = TS_MSG_IMPRINT_new();
    X509_ALGOR* alg = X509_ALGOR_new();
    X509_ALGOR_set0(alg, OBJ_nid2obj(NID_sha256), V_ASN1_NULL, nullptr);
    TS_MSG_IMPRINT_set_algo(imprint, alg);
    TS_MSG_IMPRINT_set_msg(imprint, digest, sizeof digest);
    TS_REQ_set_version(req, 1);
    TS_REQ_set_msg_imprint(req, imprint);
    TS_REQ_set_cert_req(req, 1);
    std::unique_ptr<ASN1_INTEGER, void (*)(ASN1_INTEGER*)> nonce(nullptr, ASN1_INTEGER_free);
    if (c->nonce) {
        uint64_t n;
        RAND_bytes((unsigned char*)&n, sizeof n);
        nonce.reset(ASN1_INTEGER_new());
        ASN1_INTEGER_set_uint64(nonce.get(), n >> 1);
        TS_REQ_set_nonce(req, nonce.get());
    }
    r.request = der(req);
    TS_MSG_IMPRINT_free(imprint);
    X509_ALGOR_free(alg);
    TS_REQ_free(req);
    r.text = "Request: SHA-256 message imprint, " + std::string(c->nonce ? "with" : "without") + " nonce, " +
             std::to_string(r.request.size()) + " bytes, to " + c->url + "\n";

    std::string body;
    CURL* curl = curl_easy_init();
    curl_slist* headers = curl_slist_append(nullptr, "Content-Type: application/timestamp-query");
    curl_easy_setopt(curl, CURLOPT_URL, c->url.c_str());
    curl_easy_setopt(curl, CURLOPT_HTTPHEADER, headers);
    curl_easy_setopt(curl, CURLOPT_POSTFIELDS, r.request.data());
    curl_easy_setopt(curl, CURLOPT_POSTFIELDSIZE, (long)r.request.size());
    curl_easy_setopt(curl, CURLOPT_WRITEFUNCTION, collect);
    curl_easy_setopt(curl, CURLOPT_WRITEDATA, &body);
    curl_easy_setopt(curl, CURLOPT_TIMEOUT, 20L);
    if (!c->user.empty()) {
        curl_easy_setopt(curl, CURLOPT_HTTPAUTH, CURLAUTH_BASIC);
        curl_easy_setopt(curl, CURLOPT_USERNAME, c->user.c_str());
        curl_easy_setopt(curl, CURLOPT_PASSWORD, c->password.c_str());
    }
    CURLcode rc = curl_easy_perform(curl);
    long http = 0;
    curl_easy_getinfo(curl, CURLINFO_RESPONSE_CODE, &http);
    curl_slist_free_all(headers);
    curl_easy_cleanup(curl);
    if (rc != CURLE_OK) { r.text += std::string("HTTP request failed: ") + curl_easy_strerror(rc) + "\n"; return; }
    r.text += "HTTP status: " + std::to_string(http) + "\n";
    if (http != 200) return;

    const unsigned char* p = (const unsigned char*)body.data();
    TS_RESP* resp = d2i_TS_RESP(nullptr, &p, body.size());
    if (!resp) { r.text += "The answer is no timestamp response\n"; return; }
    long pki = ASN1_INTEGER_get(TS_STATUS_INFO_get0_status(TS_RESP_get_status_info(resp)));
    static const char* names[] = {"granted", "granted with modifications", "rejection", "waiting", "revocation warning", "revocation notification"};
    r.text += std::string("PKI status: ") + (pki >= 0 && pki <= 5 ? names[pki] : "unknown") + "\n";
    if (pki == 0 || pki == 1) verify(r, trust, resp, std::string((char*)digest, sizeof digest), nonce.get());
    TS_RESP_free(resp);
}

API TRN_TimestampingConfigurationTestConfiguration(Config* c, Trust* trust, void** result) {
    TRY(auto r = std::make_unique<Result>(); test(*r, c, trust); *result = r.release());
}

API TRN_TimestampingResultGetStatus(Result* r, bool* v) { TRY(*v = r->status); }
API TRN_TimestampingResultGetString(Result* r, void** v) { TRY(*v = ustr(r->text)); }
API TRN_TimestampingResultHasResponseVerificationResult(Result* r, bool* v) { TRY(*v = r->verification != nullptr); }
API TRN_TimestampingResultGetResponseVerificationResult(Result* r, void** v) {
    TRY(if (!r->verification) error("There is no response verification result"); *v = new Verification(*r->verification));
}
API TRN_TimestampingResultGetData(Result* r, void** v) { TRY(*v = bytes_vec(r->request, false)); }
API TRN_TimestampingResultDestroy(Result* r) { TRY(delete r); }

static std::string digest_text(int s) {
    static const char* texts[] = {"The digest does not match", "The digest is verified", "Digest verification is disabled", "No digest status"};
    return texts[s];
}
API TRN_EmbeddedTimestampVerificationResultGetVerificationStatus(Verification* v, bool* r) {
    TRY(*r = v->cms == DIGEST_VERIFIED && v->imprint == DIGEST_VERIFIED && v->trust == TRUST_VERIFIED);
}
API TRN_EmbeddedTimestampVerificationResultGetCMSDigestStatus(Verification* v, intptr_t* r) { TRY(*r = v->cms); }
API TRN_EmbeddedTimestampVerificationResultGetMessageImprintDigestStatus(Verification* v, intptr_t* r) { TRY(*r = v->imprint); }
API TRN_EmbeddedTimestampVerificationResultGetTrustStatus(Verification* v, intptr_t* r) { TRY(*r = v->trust); }
API TRN_EmbeddedTimestampVerificationResultGetCMSDigestStatusAsString(Verification* v, void** r) { TRY(*r = ustr(digest_text(v->cms))); }
API TRN_EmbeddedTimestampVerificationResultGetMessageImprintDigestStatusAsString(Verification* v, void** r) {
    TRY(*r = ustr(digest_text(v->imprint)));
}
API TRN_EmbeddedTimestampVerificationResultGetTrustStatusAsString(Verification* v, void** r) {
    static const char* texts[] = {"The signer is trusted", "The signer is not trusted", "Trust verification is disabled", "No trust status"};
    TRY(*r = ustr(texts[v->trust]));
}
API TRN_EmbeddedTimestampVerificationResultHasTrustVerificationResult(Verification* v, bool* r) { TRY(*r = v->trust_result != nullptr); }
API TRN_EmbeddedTimestampVerificationResultGetTrustVerificationResult(Verification* v, void** r) {
    TRY(if (!v->trust_result) error("There is no trust verification result"); *r = new TrustResult(*v->trust_result));
}
API TRN_EmbeddedTimestampVerificationResultGetCMSSignatureDigestAlgorithm(Verification* v, intptr_t* r) { TRY(*r = v->cms_alg); }
API TRN_EmbeddedTimestampVerificationResultGetMessageImprintDigestAlgorithm(Verification* v, intptr_t* r) { TRY(*r = v->imprint_alg); }
API TRN_EmbeddedTimestampVerificationResultGetUnsupportedFeatures(Verification* v, void** r) {
    TRY(std::vector<intptr_t> notes; for (auto& u : v->unsupported) notes.push_back((intptr_t)ustr(u)); *r = vals_vec(notes));
}
API TRN_EmbeddedTimestampVerificationResultDestroy(Verification* v) { TRY(delete v); }
API TRN_TrustVerificationResultWasSuccessful(TrustResult* t, bool* r) { TRY(*r = t->ok); }
API TRN_TrustVerificationResultGetResultString(TrustResult* t, void** r) { TRY(*r = ustr(t->text)); }
API TRN_TrustVerificationResultDestroy(TrustResult* t) { TRY(delete t); }
