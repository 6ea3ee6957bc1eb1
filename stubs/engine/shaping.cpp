// Stands in for the engine's fonts and text shaping on FreeType and HarfBuzz: a TrueType/OpenType
// file is loaded for a document and text is shaped into glyphs in visual order, with positions
// in font units (GetScale converts them to text space units a point of font size). Leaves out
// embedding the font in the document. Also the custom security handler's registration: a handler
// for a code above the built-in handlers' codes; no encryption is done here.
#include "engine.h"
#include <ft2build.h>
#include FT_FREETYPE_H
#include <hb.h>

struct Font { std::string data; bool sfnt; };
struct Shaped { std::string text; std::vector<uint32_t> glyphs; std::vector<double> x, y; double scale = 0; int status = 0, reason = 0; };

API TRN_FontCreateCIDTrueTypeFont(Doc* d, void* path, void** result) {
    TRY(auto font = std::make_shared<Font>(Font{read_file(str(path)), false});
        FT_Library lib; FT_Face face;
        FT_Init_FreeType(&lib);
        if (!FT_New_Memory_Face(lib, (const FT_Byte*)font->data.data(), font->data.size(), 0, &face)) {
            font->sfnt = FT_IS_SFNT(face);
            FT_Done_Face(face);
        }
        FT_Done_FreeType(lib);
        d->owned.push_back(font);
        *result = font.get());
}

API TRN_FontGetShapedText(Font* font, void* text, void** result) {
    TRY(auto s = std::make_unique<Shaped>(); s->text = str(text);
        if (!font->sfnt) {
            s->status = 2, s->reason = 1;
        } else {
            hb_blob_t* blob = hb_blob_create(font->data.data(), font->data.size(), HB_MEMORY_MODE_READONLY, nullptr, nullptr);
            hb_face_t* face = hb_face_create(blob, 0);
            hb_font_t* hb = hb_font_create(face);
            unsigned upem = hb_face_get_upem(face);
            hb_font_set_scale(hb, upem, upem);
            hb_buffer_t* buf = hb_buffer_create();
            hb_buffer_add_utf8(buf, s->text.data(), s->text.size(), 0, -1);
            hb_buffer_guess_segment_properties(buf);
            hb_shape(hb, buf, nullptr, 0);
            unsigned n;
            hb_glyph_info_t* info = hb_buffer_get_glyph_infos(buf, &n);
            hb_glyph_position_t* pos = hb_buffer_get_glyph_positions(buf, &n);
            double pen_x = 0, pen_y = 0;
            for (unsigned i = 0; i < n; i++) {
                s->glyphs.push_back(info[i].codepoint);
                s->x.push_back(pen_x + pos[i].x_offset), s->y.push_back(pen_y + pos[i].y_offset);
                pen_x += pos[i].x_advance, pen_y += pos[i].y_advance;
                if (info[i].codepoint == 0) s->status = 1;
            }
            s->scale = 1.0 / upem;
            hb_buffer_destroy(buf);
            hb_font_destroy(hb);
            hb_face_destroy(face);
            hb_blob_destroy(blob);
        }
        *result = s.release());
}

static size_t glyph(Shaped* s, uint32_t i) {
    if (i >= s->glyphs.size()) error("Glyph index " + std::to_string(i) + " is past the end");
    return i;
}
API TRN_ShapedTextGetScale(Shaped* s, double* r) { TRY(*r = s->scale); }
API TRN_ShapedTextGetShapingStatus(Shaped* s, int* r) { TRY(*r = s->status); }
API TRN_ShapedTextGetFailureReason(Shaped* s, int* r) { TRY(*r = s->reason); }
API TRN_ShapedTextGetText(Shaped* s, void** r) { TRY(*r = ustr(s->text)); }
API TRN_ShapedTextGetNumGlyphs(Shaped* s, int* r) { TRY(*r = (int)s->glyphs.size()); }
API TRN_ShapedTextGetGlyph(Shaped* s, uint32_t i, uint32_t* r) { TRY(*r = s->glyphs[glyph(s, i)]); }
API TRN_ShapedTextGetGlyphXPos(Shaped* s, uint32_t i, double* r) { TRY(*r = s->x[glyph(s, i)]); }
API TRN_ShapedTextGetGlyphYPos(Shaped* s, uint32_t i, double* r) { TRY(*r = s->y[glyph(s, i)]); }
API TRN_ShapedTextDestroy(Shaped* s) { TRY(delete s); }

// The built-in security handlers' codes run up to 4 (SecurityHandler.AlgorithmType.e_AES_256).
struct Handler { int code; };
API NORTEZO_PDFTronCustomSecurityHandlerCreate(int custom_id, void** result) {
    TRY(if (custom_id <= 4) error("Custom security handler code " + std::to_string(custom_id) +
                                  " is taken: it must be greater than every built-in handler's code");
        *result = new Handler{custom_id});
}
API TRN_SecurityHandlerDestroy(Handler* h) { TRY(delete h); }
