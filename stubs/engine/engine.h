// Shared pieces of the native engine's stand-in: the error convention, strings, vectors,
// options dictionaries, file filters and documents that every area uses.
#pragma once
#include <cstdint>
#include <cstdio>
#include <map>
#include <memory>
#include <stdexcept>
#include <string>
#include <vector>

#define API extern "C" __attribute__((visibility("default"))) const char*

// Every call returns null, or the UTF-8 message of its error (valid until the thread's next error).
const char* fail(const std::string& message);
template <class F> const char* guard(F f) {
    try { f(); return nullptr; } catch (std::exception& e) { return fail(e.what()); }
}
#define TRY(...) return guard([&] { __VA_ARGS__; })
[[noreturn]] inline void error(const std::string& message) { throw std::runtime_error(message); }

// Strings: a UString handle holds UTF-16.
struct UStr { std::u16string s; };
std::string utf8(const std::u16string& s);
std::u16string utf16(const std::string& s);
std::string str(void* ustr);
void* ustr(const std::string& utf8_text);

// Vectors: bytes (read contiguously, or through a pointer to each byte) or slot values.
struct Vec { bool byte_ptrs = false; std::vector<uint8_t> bytes; std::vector<intptr_t> vals; };
void* bytes_vec(const std::string& bytes, bool byte_ptrs);
void* vals_vec(const std::vector<intptr_t>& vals);

// Options dictionaries: numbers, bools, text, arrays, dictionaries and null.
struct Obj {
    enum Type { Null, Bool, Num, Str, Arr, Dict } t = Null;
    bool b = false; double n = 0; std::string s;
    std::vector<Obj> a; std::map<std::string, Obj> d;
};
Obj parse_json(const std::string& json);
const Obj* opt(void* options, const char* key);
double opt_num(void* options, const char* key, double def);
bool opt_bool(void* options, const char* key, bool def);
std::string opt_text(void* options, const char* key, const std::string& def);

// Filters: a file opened for reading or writing.
struct Filter { FILE* f = nullptr; bool write = false; };
std::string read_filter(void* filter);
void write_filter(void* filter, const std::string& data);
std::string read_file(const std::string& path);
void write_file(const std::string& path, const std::string& data);
#include <functional>
// The bytes that fill writes to a temporary file's path (the file is removed afterwards).
std::string through_temp_file(const std::function<void(const char* path)>& fill);

// Pages: a set of 1-based page numbers from text like "1-3, 5"; empty text means all pages.
bool in_pages(const std::string& pages, int page);

// Documents (qpdf) and their page text: the string operands of Tj, TJ, ' and ", in content
// order, each at the position that Tm, Td, TD and T* give it.
#include <qpdf/QPDF.hh>
#include <qpdf/QPDFPageDocumentHelper.hh>
struct Doc { QPDF q; std::vector<std::shared_ptr<void>> owned; };
struct Op { mutable std::vector<QPDFObjectHandle> args; std::string op; };
struct TextItem { size_t op; std::string text; double x, y, size; bool invisible; };
std::vector<Op> page_ops(QPDFPageObjectHelper& page);
std::string ops_content(const std::vector<Op>& ops);
void set_page_ops(QPDF& q, QPDFPageObjectHelper& page, const std::vector<Op>& ops);
std::vector<TextItem> text_items(const std::vector<Op>& ops);
void set_text(std::vector<Op>& ops, const TextItem& item, const std::string& utf8_text);
QPDFObjectHandle pdf_string(const std::string& utf8_text);
QPDFObjectHandle helvetica();
QPDFPageObjectHelper add_text_page(QPDF& q, const std::string& content);
void save_doc(QPDF& q, const std::string& path);
std::string xml_escape(const std::string& s);
std::string xml_unescape(std::string s);
