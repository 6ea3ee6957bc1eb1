using System;
using pdftron.Common;
using pdftron.SDF;

namespace pdftron.PDF
{
    /// <summary>
    /// The OfficeToPDFOptions structure allows users configure Office to PDF conversion options.
    /// </summary>
    public class OfficeToPDFOptions : ConversionOptions
    {
        /// <summary>
        /// Default constructor. Creates a new dictionary backing this wrapper.
        /// </summary>
        public OfficeToPDFOptions()
        {
        }

        // Enumeration determines how PowerPoint animations will be handled during conversion.
        public enum AnimationMode
        {
            // Ignore animations (default).
            e_ignore,
            // Show every operation as a separate page.
            e_paginate,
        }

        /// <summary>
        /// Selects how to handle PowerPoint animations during conversion. Default option is to ignore any animations.
        /// To maintain backwards compatibility with previous versions, converting the presentation at the top level
        /// will be implicitly set to e_ignore, while converting a single slide will be set to e_paginate.
        /// </summary>
        public AnimationMode GetAnimationHandling()
        {
            // An absent key and an explicit null both fall back to e_ignore. Only a stored number
            // overrides the default.
            pdftron.SDF.Obj animationMode = mDict.FindObj("AnimationMode");
            if (animationMode == null || animationMode.IsNull())
            {
                return AnimationMode.e_ignore;
            }

            // GetNumber returns a double, and the int cast truncates it before the enum cast. For
            // example, a stored 1.9 reads back as 1 (e_paginate). Values outside the enum are
            // returned unchecked.
            return (AnimationMode) ((int) animationMode.GetNumber());
        }

        /// <summary>
        /// Selects how to handle PowerPoint animations during conversion. Default option is to ignore any animations.
        /// To maintain backwards compatibility with previous versions, converting the presentation at the top level
        /// will be implicitly set to e_ignore, while converting a single slide will be set to e_paginate.
        /// </summary>
        public OfficeToPDFOptions SetAnimationHandling(AnimationMode value)
        {
            // The enum is stored as its integer value, so reordering the enum members would change
            // the meaning of existing dictionaries.
            PutNumber("AnimationMode", (int) value);
            // Setters return this so calls can be chained; each call overwrites any earlier value
            // stored under the same key.
            return this;
        }

        /// <summary>
        /// Determines how to apply page breaks when converting a worksheet to a PDF. If true, the converted PDF will contain
        /// pages that maintain the print layout of the worksheet. If false, all columns and rows on the worksheet will be 
        /// placed on the same page according to the right-bottom intersection of last non-empty columns and rows. In addition,
        /// HorizontalPagesToFit and VerticalPagesToFit properties are considered false, aka set to 0, if this option is set to
        /// true.
        /// </summary>
        public bool GetApplyPageBreaksToSheet()
        {
            // The getter only reports the stored flag. The interaction with HorizontalPagesToFit
            // and VerticalPagesToFit described above is not enforced here.
            pdftron.SDF.Obj apply_page_breaks = mDict.FindObj("ApplyPageBreaksToSheet");
            // Boolean getters of this form default to false. The short-circuit order matters:
            // GetBool is only called once the entry is known to be present and non-null.
            return (apply_page_breaks != null && !apply_page_breaks.IsNull() && apply_page_breaks.GetBool());
        }
        
        /// <summary>
        /// Determines how to apply page breaks when converting a worksheet to a PDF. If true, the converted PDF will contain
        /// pages that maintain the print layout of the worksheet. If false, all columns and rows on the worksheet will be 
        /// placed on the same page according to the right-bottom intersection of last non-empty columns and rows. In addition,
        /// HorizontalPagesToFit and VerticalPagesToFit properties are considered false, aka set to 0, if this option is set to
        /// true.
        /// </summary>
        public OfficeToPDFOptions SetApplyPageBreaksToSheet(bool apply_page_breaks)
        {
            PutBool("ApplyPageBreaksToSheet", apply_page_breaks);
            return this;
        }

        /// <summary>
        /// Gets the default bottom document margin in inches when there is no document paper size or margin set in the Office file.
        /// </summary>
        public double GetDefaultMarginBottom()
        {
            pdftron.SDF.Obj defaultMarginBottom = mDict.FindObj("DefaultMarginBottom");
            if (defaultMarginBottom == null || defaultMarginBottom.IsNull())
            {
                // All four default margins fall back to 1.0 inch independently; each side is
                // stored under its own key.
                return 1.0;
            }

            // Returned as stored. No check for negative values, or for margins that exceed the
            // page size, is made here.
            return defaultMarginBottom.GetNumber();
        }

        /// <summary>
        /// Sets the default bottom document margin in inches when there is no document paper size or margin set in the Office file.
        /// </summary>
        public OfficeToPDFOptions SetDefaultMarginBottom(double bottom)
        {
            PutNumber("DefaultMarginBottom", bottom);
            return this;
        }
        
        /// <summary>
        /// Gets the default left document margin in inches when there is no document paper size or margin set in the Office file.
        /// </summary>
        public double GetDefaultMarginLeft()
        {
            pdftron.SDF.Obj defaultMarginLeft = mDict.FindObj("DefaultMarginLeft");
            if (defaultMarginLeft == null || defaultMarginLeft.IsNull())
            {
                return 1.0;
            }

            return defaultMarginLeft.GetNumber();
        }

        /// <summary>
        /// Sets the default left document margin in inches when there is no document paper size or margin set in the Office file.
        /// </summary>
        public OfficeToPDFOptions SetDefaultMarginLeft(double left)
        {
            PutNumber("DefaultMarginLeft", left);
            return this;
        }
        
        /// <summary>
        /// Gets the default right document margin in inches when there is no document paper size or margin set in the Office file.
        /// </summary>
        public double GetDefaultMarginRight()
        {
            pdftron.SDF.Obj defaultMarginRight = mDict.FindObj("DefaultMarginRight");
            if (defaultMarginRight == null || defaultMarginRight.IsNull())
            {
                return 1.0;
            }

            return defaultMarginRight.GetNumber();
        }

        /// <summary>
        /// Sets the default right document margin in inches when there is no document paper size or margin set in the Office file.
        /// </summary>
        public OfficeToPDFOptions SetDefaultMarginRight(double right)
        {
            PutNumber("DefaultMarginRight", right);
            return this;
        }

        /// <summary>
        /// Gets the default top document margin in inches when there is no document paper size or margin set in the Office file.
        /// </summary>
        public double GetDefaultMarginTop()
        {
            pdftron.SDF.Obj defaultMarginTop = mDict.FindObj("DefaultMarginTop");
            if (defaultMarginTop == null || defaultMarginTop.IsNull())
            {
                return 1.0;
            }

            return defaultMarginTop.GetNumber();
        }

        /// <summary>
        /// Sets the default top document margin in inches when there is no document paper size or margin set in the Office file.
        /// </summary>
        public OfficeToPDFOptions SetDefaultMarginTop(double top)
        {
            PutNumber("DefaultMarginTop", top);
            return this;
        }
        
        /// <summary>
        /// Gets the default page height in inches when there is no document paper size or margin set in the Office file.
        /// </summary>
        public double GetDefaultPageHeight()
        {
            pdftron.SDF.Obj defaultPageHeight = mDict.FindObj("DefaultPageHeight");
            if (defaultPageHeight == null || defaultPageHeight.IsNull())
            {
                // Default height pairs with the 8.5-inch default width below. Changing one without
                // the other changes the default page shape.
                return 11.0;
            }

            return defaultPageHeight.GetNumber();
        }

        /// <summary>
        /// Sets the default page height in inches when there is no document paper size or margin set in the Office file.
        /// </summary>
        public OfficeToPDFOptions SetDefaultPageHeight(double height)
        {
            PutNumber("DefaultPageHeight", height);
            return this;
        }
        
        /// <summary>
        /// Gets the default page width in inches when there is no document paper size or margin set in the Office file.
        /// </summary>
        public double GetDefaultPageWidth()
        {
            pdftron.SDF.Obj defaultPageWidth = mDict.FindObj("DefaultPageWidth");
            if (defaultPageWidth == null || defaultPageWidth.IsNull())
            {
                // The default page is 8.5 x 11 inches. With the default 1-inch margins on each
                // side, that leaves a 6.5 x 9 inch content area.
                return 8.5;
            }

            return defaultPageWidth.GetNumber();
        }

        /// <summary>
        /// Sets the default page width in inches when there is no document paper size or margin set in the Office file.
        /// </summary>
        public OfficeToPDFOptions SetDefaultPageWidth(double width)
        {
            PutNumber("DefaultPageWidth", width);
            return this;
        }
        
        /// <summary>
        /// Gets whether or not to disable Excel portion of headers/footers conversion. When enabled, converters will not try to convert
        /// any headers or footers defined in the Excel (XLSX/XLS) document.
        /// </summary>
        public bool GetDisableExcelHeadersFooters()
        {
            pdftron.SDF.Obj disable_excel_headers_footers = mDict.FindObj("DisableExcelHeadersFooters");
            return (disable_excel_headers_footers != null && !disable_excel_headers_footers.IsNull() && 
                disable_excel_headers_footers.GetBool());
        }
        
        /// <summary>
        /// Sets whether or not to disable Excel portion of headers/footers conversion. When enabled, converters will not try to convert
        /// any headers or footers defined in the Excel (XLSX/XLS) document.
        /// </summary>
        public OfficeToPDFOptions SetDisableExcelHeadersFooters(bool disable_excel_headers_footers)
        {
            PutBool("DisableExcelHeadersFooters", disable_excel_headers_footers);
            return this;
        }
        
        /// <summary>
        /// Gets whether or not to disable Excel portion of document margins conversion. When enabled, converters will not try to convert
        /// margins defined in the Excel (XLSX/XLS) document.
        /// </summary>
        public bool GetDisableExcelMargins()
        {
            pdftron.SDF.Obj disable_excel_margins = mDict.FindObj("DisableExcelMargins");
            return (disable_excel_margins != null && !disable_excel_margins.IsNull() && disable_excel_margins.GetBool());
        }
        
        /// <summary>
        /// Sets whether or not to disable Excel portion of document margins conversion. When enabled, converters will not try to convert
        /// margins defined in the Excel (XLSX/XLS) document.
        /// </summary>
        public OfficeToPDFOptions SetDisableExcelMargins(bool disable_excel_margins)
        {
            PutBool("DisableExcelMargins", disable_excel_margins);
            return this;
        }
        
        /// <summary>
        /// Gets whether or not to disable Sheet height limit. When enabled, page height will be automatically extended to accommodate
        /// the whole sheet height up to Excel's hard limit (EMU 0x7ffffff).
        /// </summary>
        public bool GetDisableSheetHeightLimit()
        {
            pdftron.SDF.Obj disable_sheet_height_limit = mDict.FindObj("DisableSheetHeightLimit");
            // Defaults to false, so the sheet height limit stays in effect unless it is disabled
            // explicitly.
            return (disable_sheet_height_limit != null && !disable_sheet_height_limit.IsNull() && disable_sheet_height_limit.GetBool());
        }
        
        /// <summary>
        /// Sets whether or not to disable Sheet height limit. When enabled, page height will be automatically extended to accommodate
        /// the whole sheet height up to Excel's hard limit (EMU 0x7ffffff).
        /// </summary>
        public OfficeToPDFOptions SetDisableSheetHeightLimit(bool disable_sheet_height_limit)
        {
            PutBool("DisableSheetHeightLimit", disable_sheet_height_limit);
            return this;
        }

        /// <summary>
        /// Gets whether or not to display change tracking markup. If set to true, a rendered change will be visually marked up in a 
        /// rendered document when the document contains rendered changes - these include content insertions as well as deletions.
        /// </summary>
        public bool GetDisplayChangeTracking()
        {
            pdftron.SDF.Obj display_tracking = mDict.FindObj("DisplayChangeTracking");
            // This flag defaults to true. A missing or null entry means change tracking is
            // displayed, so only an explicit false turns it off.
            return (display_tracking == null || display_tracking.IsNull() || display_tracking.GetBool());
        }

        /// <summary>
        /// Sets whether or not to display change tracking markup. If set to true, a rendered change will be visually marked up in a 
        /// rendered document when the document contains rendered changes - these include content insertions as well as deletions.
        /// </summary>
        public OfficeToPDFOptions SetDisplayChangeTracking(bool display_tracking)
        {
            PutBool("DisplayChangeTracking", display_tracking);
            return this;
        }
        
        // The enumeration determines whether comments should get rendered inline.
        public enum DisplayComments
        {
            // Do not render comments.
            e_off,
            // Render comments as annotations.
            e_annotations,
        }

        /// <summary>
        /// Gets whether or not to render comments inline. Comments may come from any supported Office format, including Word, Excel and PowerPoint documents.
        /// Note that this setting does not apply to rendering document revisions.
        /// </summary>
        public DisplayComments GetDisplayComments()
        {
            pdftron.SDF.Obj display_comments = mDict.FindObj("DisplayComments");
            if (display_comments == null || display_comments.IsNull())
            {
                // Comments are not rendered unless DisplayComments is set explicitly.
                return DisplayComments.e_off;
            }

            // Unchecked cast, as with the other enum getters: an out-of-range stored number is
            // returned as an unnamed DisplayComments value.
            return (DisplayComments) ((int) display_comments.GetNumber());
        }

        /// <summary>
        /// Sets whether or not to render comments inline. Comments may come from any supported Office format, including Word, Excel and PowerPoint documents.
        /// Note that this setting does not apply to rendering document revisions.
        /// </summary>
        public OfficeToPDFOptions SetDisplayComments(DisplayComments value)
        {
            PutNumber("DisplayComments", (int) value);
            return this;
        }
        
        /// <summary>
        /// Gets whether or not to display hidden cells when converting Excel documents. If true, the converter will display hidden rows and columns.
        /// </summary>
        public bool GetDisplayHiddenCells()
        {
            pdftron.SDF.Obj display_hidden_cells = mDict.FindObj("DisplayHiddenCells");
            return (display_hidden_cells != null && !display_hidden_cells.IsNull() && display_hidden_cells.GetBool());
        }
        
        /// <summary>
        /// Sets whether or not to display hidden cells when converting Excel documents. If true, the converter will display hidden rows and columns.
        /// </summary>
        public OfficeToPDFOptions SetDisplayHiddenCells(bool display_hidden_cells)
        {
            PutBool("DisplayHiddenCells", display_hidden_cells);
            return this;
        }
        
        /// <summary>
        /// Gets whether or not to display hidden text when converting Word documents. If true, the converted PDF will display hidden text 
        /// and annotations - such as bookmark links - that otherwise could be inaccessible.
        /// </summary>
        public bool GetDisplayHiddenText()
        {
            pdftron.SDF.Obj display_hidden_text = mDict.FindObj("DisplayHiddenText");
            return (display_hidden_text != null && !display_hidden_text.IsNull() && display_hidden_text.GetBool());
        }
        
        /// <summary>
        /// Sets whether or not to display hidden text when converting Word documents. If true, the converted PDF will display hidden text 
        /// and annotations - such as bookmark links - that otherwise could be inaccessible.
        /// </summary>
        public OfficeToPDFOptions SetDisplayHiddenText(bool display_hidden_text)
        {
            PutBool("DisplayHiddenText", display_hidden_text);
            return this;
        }
        
        // The enumeration determines if and how speaker notes should be rendered.
        public enum DisplaySpeakerNotes
        {
            // Do not render speaker notes.
            e_no_speaker_notes,
            // Render speaker notes as annotations.
            e_speaker_notes_annotations,
        }

        /// <summary>
        /// Gets whether or not to render speaker notes annotations in PowerPoint documents.
        /// </summary>
        public DisplaySpeakerNotes GetDisplaySpeakerNotes()
        {
            pdftron.SDF.Obj display_speaker_notes = mDict.FindObj("DisplaySpeakerNotes");
            if (display_speaker_notes == null || display_speaker_notes.IsNull())
            {
                return DisplaySpeakerNotes.e_no_speaker_notes;
            }

            // Unchecked cast of the truncated stored number, as with the other enum getters.
            return (DisplaySpeakerNotes) ((int) display_speaker_notes.GetNumber());
        }

        /// <summary>
        /// Sets whether or not to render speaker notes annotations in PowerPoint documents.
        /// </summary>
        public OfficeToPDFOptions SetDisplaySpeakerNotes(DisplaySpeakerNotes value)
        {
            PutNumber("DisplaySpeakerNotes", (int) value);
            return this;
        }
        
        /// <summary>
        /// Gets the default Excel cell borders width in inches when Excel cell has border and Excel style border width is 
        /// less than this value. If not specified, the default Excel cell border width will be automatically calculated.
        /// </summary>
        public double GetExcelDefaultCellBorderWidth()
        {
            pdftron.SDF.Obj default_cell_border_width = mDict.FindObj("ExcelDefaultCellBorderWidth");
            if (default_cell_border_width == null || default_cell_border_width.IsNull())
            {
                // 0.0 is returned when nothing is set. Per the summary, an unset width means the
                // converter calculates it automatically.
                return 0.0;
            }

            return default_cell_border_width.GetNumber();
        }
        
        /// <summary>
        /// Sets the default Excel cell borders width in inches when Excel cell has border and Excel style border width is 
        /// less than this value. If not specified, the default Excel cell border width will be automatically calculated.
        /// </summary>
        public OfficeToPDFOptions SetExcelDefaultCellBorderWidth(double width_in_points)
        {
            // The parameter name says points while the summary says inches. The value is stored as
            // given, with no unit conversion.
            PutNumber("ExcelDefaultCellBorderWidth", width_in_points);
            return this;
        }
        
        /// <summary>
        /// Gets the maximum allowed cell count per one Excel page converted to PDF. Note that each cell may include one or more characters. 
        /// Extra cells are omitted.
        /// </summary>
        public int GetExcelMaxAllowedCellCount()
        {
            pdftron.SDF.Obj max_cell_count = mDict.FindObj("ExcelMaxAllowedCellCount");
            if (max_cell_count == null || max_cell_count.IsNull())
            {
                // 0 is returned when unset. The getter cannot tell an unset limit apart from an
                // explicit 0.
                return 0;
            }

            // The double is truncated toward zero by the int cast; a stored 2.7 reads back as 2.
            return (int)max_cell_count.GetNumber();
        }
        
        /// <summary>
        /// Sets the maximum allowed cell count per one Excel page converted to PDF. Note that each cell may include one or more characters. 
        /// Extra cells are omitted.
        /// </summary>
        public OfficeToPDFOptions SetExcelMaxAllowedCellCount(int max_cell_count)
        {
            // The int is stored as a PDF number and read back through the same cast, so any int
            // value round-trips unchanged.
            PutNumber("ExcelMaxAllowedCellCount", max_cell_count);
            return this;
        }
        
        /// <summary>
        /// Gets the path to the file name replacement plugin document (used by _{file_name} placeholder).
        /// </summary>
        public string GetFileNameFieldOverride()
        {
            pdftron.SDF.Obj file_name = mDict.FindObj("FileNameFieldOverride");
            if (file_name != null && !file_name.IsNull())
            {
                // GetAsPDFText decodes the stored PDF string back into a .NET string.
                return file_name.GetAsPDFText();
            }

            // An empty string is returned when the key is missing or null. The same string-getter
            // pattern is used for every path, locale and JSON option below.
            return "";
        }
        
        /// <summary>
        /// Sets the path to the file name replacement plugin document (used by _{file_name} placeholder).
        /// </summary>
        public OfficeToPDFOptions SetFileNameFieldOverride(string file_name)
        {
            // The string is stored through PutText, which is inherited; its behaviour for null is
            // not decided here.
            PutText("FileNameFieldOverride", file_name);
            return this;
        }
        
        /// <summary>
        /// Gets whether or not to hide total page numbers in headers/footers. This option applies to Word documents only - PowerPoint
        /// documents and the PowerPoint portion of the headers/footers conversion is not affected by this flag.
        /// </summary>
        public bool GetHideTotalNumberOfPages()
        {
            pdftron.SDF.Obj hide_total_number_of_pages = mDict.FindObj("HideTotalNumberOfPages");
            return (hide_total_number_of_pages != null && !hide_total_number_of_pages.IsNull() && hide_total_number_of_pages.GetBool());
        }
        
        /// <summary>
        /// Sets whether or not to hide total page numbers in headers/footers. This option applies to Word documents only - PowerPoint
        /// documents and the PowerPoint portion of the headers/footers conversion is not affected by this flag.
        /// </summary>
        public OfficeToPDFOptions SetHideTotalNumberOfPages(bool hide_total_number_of_pages)
        {
            PutBool("HideTotalNumberOfPages", hide_total_number_of_pages);
            return this;
        }
        
        /// <summary>
        /// Gets whether or not to include document bookmarks. If true, the converted PDF will include any document bookmarks the Office file might contain.
        /// </summary>
        public bool GetIncludeBookmarks()
        {
            pdftron.SDF.Obj include_bookmarks = mDict.FindObj("IncludeBookmarks");
            // Defaults to true, like DisplayChangeTracking: bookmarks are included unless the
            // entry is explicitly false.
            return (include_bookmarks == null || include_bookmarks.IsNull() || include_bookmarks.GetBool());
        }
        
        /// <summary>
        /// Sets whether or not to include document bookmarks. If true, the converted PDF will include any document bookmarks the Office file might contain.
        /// </summary>
        public OfficeToPDFOptions SetIncludeBookmarks(bool include_bookmarks)
        {
            PutBool("IncludeBookmarks", include_bookmarks);
            return this;
        }
        
        /// <summary>
        /// Gets whether or not to perform an incremental document save. If true, an incremental save xref table will be created. 
        /// Otherwise, the document will be rewritten at the end and all xref tables will be discarded. Incremental  xref tables 
        /// do not require that all document objects be reparsed, however discarded objects remain in  the document stream and 
        /// semantically do not have effect on any of the remaining objects and can be removed  offline.
        /// </summary>
        public bool GetIncrementalSave()
        {
            pdftron.SDF.Obj incremental_save = mDict.FindObj("IncrementalSave");
            // Defaults to false: without an explicit true, the document is rewritten rather than
            // saved incrementally.
            return (incremental_save != null && !incremental_save.IsNull() && incremental_save.GetBool());
        }
        
        /// <summary>
        /// Sets whether or not to perform an incremental document save. If true, an incremental save xref table will be created. 
        /// Otherwise, the document will be rewritten at the end and all xref tables will be discarded. Incremental  xref tables 
        /// do not require that all document objects be reparsed, however discarded objects remain in  the document stream and 
        /// semantically do not have effect on any of the remaining objects and can be removed  offline.
        /// </summary>
        public OfficeToPDFOptions SetIncrementalSave(bool incremental_save)
        {
            PutBool("IncrementalSave", incremental_save);
            return this;
        }
        
        /// <summary>
        /// Gets the path to the PowerPoint resources plugin. If not specified, internal PowerPoint layout heuristic will be used.
        /// </summary>
        public string GetLayoutResourcesPluginPath()
        {
            pdftron.SDF.Obj resource_path = mDict.FindObj("LayoutResourcesPluginPath");
            // Per the summary, an empty result leaves the internal PowerPoint layout heuristic in
            // use.
            if (resource_path != null && !resource_path.IsNull())
            {
                return resource_path.GetAsPDFText();
            }

            return "";
        }
        
        /// <summary>
        /// Sets the path to the PowerPoint resources plugin. If not specified, internal PowerPoint layout heuristic will be used.
        /// </summary>
        public OfficeToPDFOptions SetLayoutResourcesPluginPath(string resource_path)
        {
            PutText("LayoutResourcesPluginPath", resource_path);
            return this;
        }

        /// <summary>
        /// Gets the target locale in the form of language[-country] (e.g "en-us") used when calculating various
        /// document fields on conversion (e.g. number or date representation). If not specified, native locale is used.
        /// </summary>
        public string GetLocale()
        {
            // An empty result means no locale was set. Per the summary, the converter then uses
            // the native locale.
            pdftron.SDF.Obj locale_code = mDict.FindObj("Locale");
            if (locale_code != null && !locale_code.IsNull())
            {
                return locale_code.GetAsPDFText();
            }

            return "";
        }

        /// <summary>
        /// Sets the target locale in the form of language[-country] (e.g "en-us") used when calculating various
        /// document fields on conversion (e.g. number or date representation). If not specified, native locale is used.
        /// </summary>
        public OfficeToPDFOptions SetLocale(string locale_code)
        {
            PutText("Locale", locale_code);
            return this;
        }
        
        /// <summary>
        /// Gets the file open password used to decrypt office documents.
        /// </summary>
        public string GetPassword()
        {
            // Read from the same plain dictionary as every other option.
            pdftron.SDF.Obj password = mDict.FindObj("Password");
            if (password != null && !password.IsNull())
            {
                return password.GetAsPDFText();
            }

            // With no password set, an empty string is returned rather than null.
            return "";
        }
        
        /// <summary>
        /// Sets the file open password used to decrypt office documents.
        /// </summary>
        public OfficeToPDFOptions SetPassword(string password)
        {
            // Stored as PDF text in the options dictionary alongside the other settings.
            PutText("Password", password);
            return this;
        }
        
        /// <summary>
        /// Gets the path to the Word template plugin document (used by _{_resource_Xxx} placeholders).
        /// </summary>
        public string GetResourceDocPath()
        {
            pdftron.SDF.Obj resource_path = mDict.FindObj("ResourceDocPath");
            if (resource_path != null && !resource_path.IsNull())
            {
                return resource_path.GetAsPDFText();
            }

            return "";
        }
        
        /// <summary>
        /// Sets the path to the Word template plugin document (used by _{_resource_Xxx} placeholders).
        /// </summary>
        public OfficeToPDFOptions SetResourceDocPath(string resource_path)
        {
            PutText("ResourceDocPath", resource_path);
            return this;
        }
        
        /// <summary>
        /// Gets the path to the smart substitution plugin.
        /// </summary>
        public string GetSmartSubstitutionPluginPath()
        {
            pdftron.SDF.Obj plugin_path = mDict.FindObj("SmartSubstitutionPluginPath");
            if (plugin_path != null && !plugin_path.IsNull())
            {
                return plugin_path.GetAsPDFText();
            }

            return "";
        }
        
        /// <summary>
        /// Sets the path to the smart substitution plugin.
        /// </summary>
        public OfficeToPDFOptions SetSmartSubstitutionPluginPath(string plugin_path)
        {
            PutText("SmartSubstitutionPluginPath", plugin_path);
            return this;
        }
        
        /// <summary>
        /// Gets whether or not to show gridlines in Excel. When the document renders full of row and/or column grid lines, this
        /// option should be turned off as it will produce messy results. In case the document contains no data on the first
        /// page or two, the single empty page will appear filled with row and column grid lines. However, in majority
        /// of cases it will suffice to turn off Excel gridlines to clean the output to PDF.
        /// </summary>
        public bool GetShowExcelGridlines()
        {
            pdftron.SDF.Obj show_excel_gridlines = mDict.FindObj("ShowExcelGridlines");
            return (show_excel_gridlines != null && !show_excel_gridlines.IsNull() && show_excel_gridlines.GetBool());
        }
        
        /// <summary>
        /// Sets whether or not to show gridlines in Excel. When the document renders full of row and/or column grid lines, this
        /// option should be turned off as it will produce messy results. In case the document contains no data on the first
        /// page or two, the single empty page will appear filled with row and column grid lines. However, in majority
        /// of cases it will suffice to turn off Excel gridlines to clean the output to PDF.
        /// </summary>
        public OfficeToPDFOptions SetShowExcelGridlines(bool show_excel_gridlines)
        {
            PutBool("ShowExcelGridlines", show_excel_gridlines);
            return this;
        }
        
        // The enumeration determines how to generate PDF element tags.
        public enum StructureTagLevel
        {
            // Generate structure tags at default level.
            e_default,
            // Do not generate any structure tags.
            e_none,
        }

        /// <summary>
        /// Gets whether or not to generate structure tags when converting the document to tagged PDF.
        /// </summary>
        public StructureTagLevel GetStructureTagLevel()
        {            
            // This key uses a different spelling style from the other keys in this class. The
            // getter and setter must use exactly the same string, or a value that was set will
            // read back as the default.
            pdftron.SDF.Obj structure_tag_level = mDict.FindObj("structure_tag_level");            
            if (structure_tag_level == null || structure_tag_level.IsNull())
            {
                return StructureTagLevel.e_default;
            }

            return (StructureTagLevel) ((int) structure_tag_level.GetNumber());
        }
        
        /// <summary>
        /// Sets whether or not to generate structure tags when converting the document to tagged PDF.
        /// </summary>
        public OfficeToPDFOptions SetStructureTagLevel(StructureTagLevel value)
        {
            // Must stay the same key string as in GetStructureTagLevel.
            PutNumber("structure_tag_level", (int) value);
            return this;
        }

        /// <summary>
        /// Gets the string used as the template parameter delimiter. Normally a double open curly bracket is used as the standard delimiter.
        /// Note that when setting this parameter, the one specified by TemplateRightDelimiter should be specified as
        /// well to form a complete delimiter. An error will be reported if one delimiter is set while the other is
        /// missing.
        /// </summary>
        public string GetTemplateLeftDelimiter()
        {
            pdftron.SDF.Obj left_delim = mDict.FindObj("TemplateLeftDelimiter");
            if (left_delim != null && !left_delim.IsNull())
            {
                return left_delim.GetAsPDFText();
            }

            // Unlike the other string options, the left delimiter defaults to "{{" rather than an
            // empty string. It pairs with the "}}" default in GetTemplateRightDelimiter.
            return "{{";
        }

        /// <summary>
        /// Sets the string used as the template parameter delimiter. Normally a double open curly bracket is used as the standard delimiter.
        /// Note that when setting this parameter, the one specified by TemplateRightDelimiter should be specified as
        /// well to form a complete delimiter. An error will be reported if one delimiter is set while the other is
        /// missing.
        /// </summary>
        public OfficeToPDFOptions SetTemplateLeftDelimiter(string delim)
        {
            // Per the summary, set TemplateRightDelimiter as well. This setter stores only the
            // left half.
            PutText("TemplateLeftDelimiter", delim);
            return this;
        }
        
        /// <summary>
        /// Get the string used as the inlined template parameters in JSON format.
        /// </summary>
        public string GetTemplateParamsJson()
        {
            pdftron.SDF.Obj json_params = mDict.FindObj("TemplateParamsJson");
            if (json_params != null && !json_params.IsNull())
            {
                // Returned as stored text; the JSON is not parsed or validated in this class.
                return json_params.GetAsPDFText();
            }

            return "";
        }
        
        /// <summary>
        /// Set the string used as the inlined template parameters in JSON format.
        /// </summary>
        public OfficeToPDFOptions SetTemplateParamsJson(string json_params)
        {
            // Stored verbatim; JSON validity is not checked here.
            PutText("TemplateParamsJson", json_params);
            return this;
        }
        
        /// <summary>
        /// Gets the string used as the template parameter delimiter. Normally a double closed curly bracket is used as the standard delimiter.
        /// Note that when setting this parameter, the one specified by TemplateLeftDelimiter should be specified as
        /// well to form a complete delimiter. An error will be reported if one delimiter is set while the other is
        /// missing.
        /// </summary>
        public string GetTemplateRightDelimiter()
        {
            pdftron.SDF.Obj right_delim = mDict.FindObj("TemplateRightDelimiter");
            if (right_delim != null && !right_delim.IsNull())
            {
                return right_delim.GetAsPDFText();
            }

            // Defaults to "}}" to match the left default. Setting only one delimiter leaves the
            // other at its default here; pairing is not checked in this class.
            return "}}";
        }

        /// <summary>
        /// Sets the string used as the template parameter delimiter. Normally a double closed curly bracket is used as the standard delimiter.
        /// Note that when setting this parameter, the one specified by TemplateLeftDelimiter should be specified as
        /// well to form a complete delimiter. An error will be reported if one delimiter is set while the other is
        /// missing.
        /// </summary>
        public OfficeToPDFOptions SetTemplateRightDelimiter(string delim)
        {
            // Pairs with SetTemplateLeftDelimiter; only the right half is stored here.
            PutText("TemplateRightDelimiter", delim);
            return this;
        }
        
        /// <summary>
        /// Gets whether or not strict mode checking when DOCX template parameters are missing. Stop conversion and report error when strict mode is on and there are parameters missing.
        /// </summary>
        public bool GetTemplateStrictMode()
        {
            pdftron.SDF.Obj strict_mode = mDict.FindObj("TemplateStrictMode");
            // Defaults to false, so missing template parameters do not stop conversion unless
            // strict mode is set.
            return (strict_mode != null && !strict_mode.IsNull() && strict_mode.GetBool());
        }

        /// <summary>
        /// Sets whether or not strict mode checking when DOCX template parameters are missing. Stop conversion and report error when strict mode is on and there are parameters missing.
        /// </summary>
        public OfficeToPDFOptions SetTemplateStrictMode(bool strict_mode)
        {
            PutBool("TemplateStrictMode", strict_mode);
            return this;
        }
        
        /// <summary>
        /// Flags enum whose members are meant to be combined with bitwise OR. e_update_all is -1,
        /// so all bits are set and it already contains every current and future flag. OR-ing it
        /// with anything still gives -1.
        /// </summary>
        [Flags]
        public enum UpdateDynamicFields
        {
            /// <summary>
            /// Because -1 has every bit set, a HasFlag check on e_update_all is true for any flag,
            /// including e_update_none.
            /// </summary>
            e_update_all = -1,
            e_update_none = 0,
            e_update_doc_props = 1,
        }

        /// <summary>
        /// Gets whether or not update the following fields when saving a docx to pdf: TBD(date). 
        /// The title of document will not be removed after updating.
        /// Setting this option to const update_all will behave like Microsoft's implementation.
        /// Updating document properties won't check if the converted PDF contains the selected properties.
        /// </summary>
        public UpdateDynamicFields GetUpdateDynamicFields()
        {
            // Missing or null entries mean no dynamic fields are updated. That default is
            // e_update_none (0), not e_update_all.
            pdftron.SDF.Obj update_fields = mDict.FindObj("UpdateDynamicFields");
            if (update_fields == null || update_fields.IsNull())
            {
                return UpdateDynamicFields.e_update_none;
            }

            // The stored number is cast to int and then to the enum without range checking. A
            // stored value that combines flags is returned as that combination, and an unknown
            // value comes back as an unnamed enum value rather than an error.
            return (UpdateDynamicFields) ((int) update_fields.GetNumber());
        }

        /// <summary>
        /// Sets whether or not update the following fields when saving a docx to pdf: TBD(date). 
        /// The title of document will not be removed after updating.
        /// Setting this option to const update_all will behave like Microsoft's implementation.
        /// Updating document properties won't check if the converted PDF contains the selected properties.
        /// </summary>
        public OfficeToPDFOptions SetUpdateDynamicFields(UpdateDynamicFields value)
        {
            // Stores the raw integer, so e_update_all is written as -1. Readers must treat the
            // value as a bit mask, not an ordinal.
            PutNumber("UpdateDynamicFields", (int) value);
            return this;
        }
        
        /// <summary>
        /// Gets whether or not to update table of contents. If true, the table of contents will be updated at conversion time - all page numbers and hyperlinks
        /// will be refreshed.
        /// </summary>
        public bool GetUpdateTableOfContents()
        {
            pdftron.SDF.Obj update_table_of_contents = mDict.FindObj("UpdateTableOfContents");
            return (update_table_of_contents != null && !update_table_of_contents.IsNull() && update_table_of_contents.GetBool());
        }
        
        /// <summary>
        /// Sets whether or not to update table of contents. If true, the table of contents will be updated at conversion time - all page numbers and hyperlinks
        /// will be refreshed.
        /// </summary>
        public OfficeToPDFOptions SetUpdateTableOfContents(bool update_table_of_contents)
        {
            PutBool("UpdateTableOfContents", update_table_of_contents);
            return this;
        }
    }

    /// <summary>
    /// Defines options that can be used with the <code>Refresh</code> method.
    /// </summary>
    public class RefreshOptions : OptionsBase
    {
        /// <summary>
        /// Default constructor. Creates a new dictionary backing this wrapper. 
        /// The dictionary is not attached to any PDF document by default. 
        /// </summary>
        public RefreshOptions()
        {
        }


        /// <summary>
        /// Get whether the drawing thread should only draw the background.
        /// </summary>
        public bool GetDrawBackgroundOnly()
        {
            pdftron.SDF.Obj obj = mDict.FindObj("DrawBackgroundOnly");
            // Defaults to true when the entry is missing or null. A new RefreshOptions therefore
            // reports that only the background is drawn until SetDrawBackgroundOnly(false) is
            // called.
            return obj == null || obj.IsNull() || obj.GetBool();
        }

        /// <summary>
        /// Set whether the drawing thread should only draw the background.
        /// </summary>
        public RefreshOptions SetDrawBackgroundOnly(bool value)
        {
            // Writes straight to the backing dictionary rather than through an inherited helper;
            // the value is read back by GetDrawBackgroundOnly with the same key.
            mDict.PutBool("DrawBackgroundOnly", value);
            return this;
        }

        /// <summary>
        /// Get if the existing annotation's appearance should be refreshed
        /// </summary>
        public bool GetRefreshExisting()
        {
            pdftron.SDF.Obj obj = mDict.FindObj("RefreshExisting");
            // Defaults to true, so existing appearances count as refreshed unless the entry is
            // explicitly set to false.
            return obj == null || obj.IsNull() || obj.GetBool();
        }

        /// <summary>
        /// Set if the existing annotation's appearance should be refreshed
        /// </summary>
        public RefreshOptions SetRefreshExisting(bool value)
        {
            mDict.PutBool("RefreshExisting", value);
            return this;
        }

        /// <summary>
        /// Gets a flag specifying whether or not the appearance generator should 
        /// override the page rotation and apply a custom transformation when drawing the field appearance
        /// (e.g. always show the field with a fixed up/down orientation regardless of page orientation).
        /// </summary>
        public bool GetUseNonStandardRotation()
        {
            pdftron.SDF.Obj obj = mDict.FindObj("UseNonStandardRotation");
            // Unlike the two flags above, this one defaults to false when missing or null.
            return obj != null && !obj.IsNull() && obj.GetBool();
        }

        /// <summary>
        /// Specifies whether or not to override the page rotation applicable to the specified field.
        /// Normally, the rotation is to be based on the of the widget page rotation and the field
        /// widget rotation flags. However, in some cases it may be desirable to ignore the standard
        /// rotation and specify a custom rotation. An example is a case where someone wants a field
        /// to always be oriented up/down regardless of the page orientation.
        /// </summary>
        public RefreshOptions SetUseNonStandardRotation(bool value)
        {
            mDict.PutBool("UseNonStandardRotation", value);
            return this;
        }

        /// <summary>
        /// Gets a flag specifying whether or not the appearance generator should draw all field widgets with rounded corners 
        /// that conform to a simple hover motif over the page. When enabled, the generator will inspect each field widget and account for 
        /// the preceding and/or succeeding widget placement on the page, including those on neighboring pages, to adjust the corner radius 
        /// so the field appears seamless even over the breaks between pages. When the field has only one widget, as in page links
        /// e.g. a hyperlink, the rounding algorithm treats the widget closer to a button, making its appearance stand apart.
        /// </summary>
        public bool GetUseRoundedCorners()
        {
            pdftron.SDF.Obj obj = mDict.FindObj("UseRoundedCorners");
            // Defaults to false when missing or null, so rounded corners must be turned on
            // explicitly.
            return obj != null && !obj.IsNull() && obj.GetBool();
        }

        /// <summary>
        /// Specifies whether or not to use smooth round corners when generating the form widget appearance. Normally, corners will have default 
        /// round radius with fallback to square corners.
        /// </summary>
        public RefreshOptions SetUseRoundedCorners(bool value)
        {
            mDict.PutBool("UseRoundedCorners", value);
            return this;
        }
    }
}
