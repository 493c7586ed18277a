/*
 * Builds the text of one PHP page that renders a form, validates posted values, summarises them
 * and runs submit actions. As a side effect it copies image resources into an images folder beside
 * the target file. GenerateForm clears one shared StringBuilder and calls the prolog, body and
 * epilog writers in that order; every writer appends to that buffer, so the call order is the
 * output order. The prolog defines the PHP functions before the HTML head. The body writes one
 * table row per field, tagged with its page index so PHP can hide rows of other pages. An
 * exception during generation is returned as error text instead of being thrown.
 */
using System;
using System.Text;
using FormGen;
using System.IO;
using System.Windows;
using System.Diagnostics;

namespace FormGen
{
    public class PhpGenerator
    {

        /// <summary>
        /// Form being generated. The constructor trims its field list in place, so the caller's
        /// form object is changed too.
        /// </summary>
        private Form _form;
        private string _fileName = String.Empty;
        /// <summary>
        /// Output buffer shared by every writer. It is kept across GenerateForm calls and cleared
        /// at the start of each one.
        /// </summary>
        private StringBuilder  _text = new StringBuilder();

        public PhpGenerator(Form form, string fileName)
        {
            if (form == null || fileName == null)
            {
                throw new ArgumentNullException();
            }

            if (String.IsNullOrWhiteSpace(fileName))
            {
                throw new ArgumentException();
            }

            _form = form;
            _fileName = fileName;

            // Fields beyond the fifth are removed from the end of the caller's form. A form with 8
            // fields keeps indexes 0 to 4, and no later writer sees the other three.
            while (_form.Fields.Count > 5)
            {
                _form.Fields.RemoveAt(_form.Fields.Count - 1);
            }
        }

        public string GenerateForm()
        {
            try
            {
                // Clearing first lets the same instance produce the page again, reflecting the
                // form's current state.
                _text.Clear();

                WriteProlog();
                WriteBody();
                WriteEpilog();

                return _text.ToString();
            }

            catch (Exception e)
            {
                // Callers get a string in both cases. A failed run is recognisable only by this
                // prefix and the HTML break before the stack trace.
                return "Error during form generation: " + e.Message + "<br />\n" + e.StackTrace;
            }
        }

        #region Writers

        private void WriteProlog()
        {
            // PHP function blocks are written ahead of the doctype, followed by helpers.php, so
            // the page starts with PHP and only then opens the HTML.
            WriteGetters();
            WriteSummaryFunction();
            WriteValidators();
            WriteSubmitActions();
            WriteConfirmationView();

            _text.AppendLine(FS.LoadTextResource("/Embedded/Scripts/helpers.php"));

            _text.AppendLine("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">");
            _text.AppendLine("<html xmlns=\"http://www.w3.org/1999/xhtml\">");
            _text.AppendLine("<head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" />");
            // AppendFormat adds no line break, and the title text is inserted unescaped.
            _text.AppendFormat("<title>{0}</title>", _form.Title);

            WriteCss();
            
            _text.AppendLine("<script type=\"text/javascript\">");
            _text.AppendLine(FS.LoadTextResource("/Embedded/Scripts/helpers.js"));

            // The calendar script and its images are emitted only when at least one Calendar field
            // exists. Directory.CreateDirectory does nothing when the folder already exists.
            if (_form.Fields.ContainsType(FieldTypes.Calendar))
            {
                _text.AppendLine(FS.LoadTextResource("/Embedded/Scripts/calendar.js"));

                string path = "/Embedded/images/calendar/";
                string folder = Path.Combine(Path.GetDirectoryName(_fileName), "images");
                Directory.CreateDirectory(folder);

                string[] names = { "cal.gif", "no_cal.gif", "prev_mon.gif", "next_mon.gif", "prev_year.gif", "next_year.gif", "shade_bl.png", "shade_bm.png", "shade_br.png", "shade_mr.png", "shade_tr.png", "pixel.gif" };

                foreach (string name in names)
                {
                    FS.SaveResource(path + name, Path.Combine(folder, name));
                } 
            }

            _text.AppendLine("</script>");
            _text.AppendLine("</head>");
        }

        private void WriteEpilog()
        {
            _text.AppendLine("</html>");
        }

        private void WriteCss()
        {
            // write default, external or custom CSS
            _text.AppendLine("<style type=\"text/css\">");

            // The CssEditor source uses CustomCss when it holds any non-blank text, and otherwise
            // CSS generated from Styles.
            if (_form.StylingSource == StylingSources.CssEditor)
            {
                // easy, write generated css
                _text.AppendLine(String.IsNullOrWhiteSpace(_form.CustomCss)
                                    ? CssWindow.GenerateCss(_form.Styles)
                                    : _form.CustomCss);
            }

            else if (_form.StylingSource == StylingSources.CssFile)
            {
                // read an external CSS file and write it
                try
                {
                    // If the read fails, the user sees a message box and generation continues. The
                    // style block then lacks this stylesheet but still gets the calendar and
                    // page-field rules below.
                    _text.AppendLine(File.ReadAllText(_form.CssPath));
                }

                catch(Exception e)
                {
                    MessageBox.Show("Failed to read CSS file. Form will not contain any styling.\nError: " + e.Message);
                }
            }

            else 
            {
                // read an embedded css stylesheet
                string path = string.Format("/Embedded/CSS/style{0}.css", (int)_form.Template);
                // Any other styling source uses a built-in template, and the enum's numeric value
                // selects both resources. A Template whose value is 2 loads style2.css and copies
                // images from form2/.
                _text.AppendLine(FS.LoadTextResource(path));

                // write images to the output folder
                path = string.Format("/Embedded/images/form{0}/", (int)_form.Template);
                string folder = Path.Combine(Path.GetDirectoryName(_fileName), "images");

                if (!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }

                string[] names = { "btn.png", "btn_half.png", "content.jpg", "footer.jpg", "header.jpg", };

                foreach (string name in names)
                {
                    FS.SaveResource(path + name, Path.Combine(folder, name));
                }
            }

            // write the calendar css
            if (_form.Fields.ContainsType(FieldTypes.Calendar))
            {
                _text.AppendLine(FS.LoadTextResource("/Embedded/CSS/calendar.css"));
            }

            // WriteField's PHP echoes hidden_page_field on rows of other pages, which removes them
            // from layout. invisible_page_field would only hide a row while keeping its space.
            _text.AppendLine(".hidden_page_field { visibility: collapse; display: none; }");
            _text.AppendLine(".invisible_page_field { visibility: hidden; }");
            _text.AppendLine("</style>");
        }

        private void WriteValidators()
        {
            // The emitted ValidateFields reads the globals $pageNumber and $pagesCount. It returns
            // $isBlockValid, which any failing field sets to false.
            _text.AppendLine("<?php function ValidateFields() {\n global $pageNumber, $pagesCount;\n $isValid = false; $isBlockValid = true;");

            // Per-page checks apply only when MultiPage is set and there are at least two pages.
            // Then only fields of the posted page, wrapped in if ($pageNumber == i), are
            // validated. A MultiPage form with a single page validates all fields.
            if (_form.MultiPage && _form.Pages.Count > 1)
            {
                // multiple pages
                for (int i = 0; i < _form.Pages.Count; i++)
                {
                    _text.AppendFormat("if ($pageNumber == {0}) {{\n", i);

                    foreach (Option option in _form.Pages[i].Fields)
                    {
                        // Page entries name fields by Option.Name. An entry whose lookup yields
                        // null emits no validator.
                        var field = _form.Fields[option.Name];
                        if (field != null)
                        {
                            WriteValidator(field);
                        }
                    }

                    _text.AppendLine("}");
                }
            }

            else
            {
                // single page
                foreach (Field field in _form.Fields)
                {
                    WriteValidator(field);
                }
            }

            _text.AppendLine("return $isBlockValid; } ?>");
        }

        private void WriteValidator(Field field)
        {
            string funcName = String.Empty;

            // The first switch picks the PHP check function by type. IsValidPhone serves both
            // phone types, and IsValidString covers every type without its own check.
            switch (field.FieldType)
            {
                case FieldTypes.Zip: funcName = "IsValidZIP"; break;
                case FieldTypes.Email: funcName = "IsValidEmail"; break;
                case FieldTypes.SSN: funcName = "IsValidSSN"; break;
                case FieldTypes.URL: funcName = "IsValidURL"; break;
                case FieldTypes.Phone: 
                case FieldTypes.CellPhone: funcName = "IsValidPhone"; break;
                case FieldTypes.Calendar: funcName = "IsValidDate"; break;
                default: funcName = "IsValidString"; break;
            }

            // For most types, a posted non-blank value must pass the check, while a missing or
            // blank value passes only when the field is optional, because !Required is printed as
            // the PHP literal true or false. A required Email named mail gives ... ?
            // IsValidEmail($_POST['mail']) : false.
            switch (field.FieldType)
            {
                case FieldTypes.FullName:
                    string fmt = "((isset($_POST['{0}']) && strlen(trim($_POST['{0}'])) > 0) ? {1}($_POST['{0}']) : {2})";
                    _text.Append("if (");
                    // The three name parts are joined with ||, so a required name is valid once
                    // any one part is non-blank and passes IsValidString, and an optional one is
                    // valid when any part is blank.
                    _text.AppendFormat(fmt, field.Name + "_FIRST", funcName, (!field.Required).ToString().ToLower());
                    _text.Append("\n || ");
                    _text.AppendFormat(fmt, field.Name + "_MIDDLE", funcName, (!field.Required).ToString().ToLower());
                    _text.Append("\n || ");
                    _text.AppendFormat(fmt, field.Name + "_LAST", funcName, (!field.Required).ToString().ToLower());
                    _text.Append(") {");
                    break;

                case FieldTypes.Listbox:
                    // Listbox posts an array (name[] in WriteField), so the check counts
                    // selections instead of testing text; a required listbox needs at least one.
                    _text.AppendFormat("if ((isset($_POST['{0}']) && (count($_POST['{0}']) > 0)) || {1}) {{\n", field.Name, (!field.Required).ToString().ToLower());
                    break;

                case FieldTypes.CheckBox:
                    // Checkboxes are posted as name_0 to name_{n-1}, so the option count is passed
                    // to IsValidCheckbox along with the base name.
                    _text.AppendFormat("if (IsValidCheckbox('{0}', {1}) || {2}) {{\n", field.Name, field.Options.Count, (!field.Required).ToString().ToLower());
                    break;

                default:
                    _text.AppendFormat("if ((isset($_POST['{0}']) && strlen(trim($_POST['{0}'])) > 0) ? {1}($_POST['{0}']) : {2}) {{\n", field.Name, funcName, (!field.Required).ToString().ToLower());
                    break;
            }

            // Closes the if opened above. Success clears the global {name}_invalid_flag that
            // WriteField's markup tests. Failure calls DeleteUpload with the field's UploadDir and
            // name, sets the flag to 1, drops both upload session entries and marks the block
            // invalid.
            _text.AppendFormat(" unset($GLOBALS['{0}_invalid_flag']);\n", field.Name);
            _text.AppendFormat("}} else {{ DeleteUpload(\"{1}\", \"{0}\");\n $GLOBALS['{0}_invalid_flag'] = 1;\n unset($_SESSION['{0}_uploaded']);\n unset($_SESSION['{0}_upload_name']);\n $isBlockValid = false;\n }}\n", field.Name, field.UploadDir);
        }

        private void WriteSubmitActions()
        {
            _text.AppendLine("<?php function DoSubmit() {");

            if (_form.SendEmailAction)
            {
                // NotifyEmail is used as a POST key, so the first argument is the submitted value
                // of that field. NotifyAdminAddress is written as a literal, and the body is
                // GetSummary(true).
                _text.AppendFormat("SendEmailWithFiles($_POST['{0}'], '{1}', 'Form submitted', GetSummary(true));\n", _form.NotifyEmail, _form.NotifyAdminAddress);
            }

            if (_form.AutoReplyAction)
            {
                // Here RespondAdminAddress is the literal and RespondEmail names the posted field.
                // Single quotes in ResponseMessage become double quotes so they cannot end the PHP
                // single-quoted string early.
                _text.AppendFormat("SendEmail('{0}', $_POST['{1}'], 'Form submitted', '{2}');\n", _form.RespondAdminAddress, _form.RespondEmail, _form.ResponseMessage.Replace("'", "\""));
            }

            _text.AppendLine("} ?>");
        }

        private void WriteBody()
        {
            _text.AppendLine("<body><div class=\"center_window\">");
            _text.AppendFormat("<div class=\"header\"><div class=\"header_text\">{0}</div></div>\n", _form.HeaderPanel);

            _text.Append("<div class=\"content\">");

            _text.AppendFormat("<div class=\"form_title\">{0}</div>\n", _form.Title);

            // WriteForm's form and table sit inside the content div, between the title and the
            // footer.
            WriteForm();

            _text.AppendLine("</div>");
            _text.AppendFormat("<div class=\"footer\"><div class=\"txt_footer\">{0}</div></div>\n", _form.FooterPanel);
            _text.AppendLine("</div></body>");
        }


        private void WriteForm()
        {
            _text.AppendLine("<form class=\"border_form\" method=\"POST\" enctype=\"multipart/form-data\" action=\"\">");

            if (_form.MultiPage && _form.Pages.Count > 1)
            {
                // The hidden formgen_page_number input sends the current page back with each post.
                // It is written under the same MultiPage and page-count condition as in
                // WriteValidators.
                _text.Append("<input type=\"hidden\" name=\"formgen_page_number\" value=\"<?=$pageNumber?>\" />\n");
                _text.AppendLine("<table>");

                // All pages go into one table in page order. Each row carries its page index p,
                // and the PHP in WriteField hides rows whose index differs from $pageNumber.
                for (int p = 0; p < _form.Pages.Count; p++)
                {
                    foreach (Option option in _form.Pages[p].Fields)
                    {
                        var field = _form.Fields[option.Name];
                        if (field != null)
                        {
                            WriteField(field, p);
                        }
                    }
                }
            }

            else
            {
                _text.AppendLine("<table>");

                foreach (Field field in _form.Fields)
                {
                    // Page 0 matches the $pageNumber = 0 that WriteGetters emits, so the rows of a
                    // single-page form are not hidden by that initial value.
                    WriteField(field, 0);
                }
            }

            // The submit.php resource goes inside the table, followed by a PHP call to
            // GenerateSubmitButton.
            _text.AppendLine(FS.LoadTextResource("/Embedded/Scripts/submit.php"));
            _text.AppendLine("<?php GenerateSubmitButton(); ?>");
            _text.AppendLine("</table></form>");
        }

        private void WriteField(Field field, int pageNumber)
        {
            string css = "class=\"hidden_page_field\"";
            // FullName spreads its three inputs over cells of class td_width; every other type
            // gets one cell spanning three columns.
            string span = field.FieldType == FormGen.FieldTypes.FullName ? "class=\"td_width\""  : " colspan=\"3\"";

            // The class attribute is echoed inside a PHP double-quoted string, so its quotes are
            // backslash-escaped. A row for page 1 gets class="hidden_page_field" whenever
            // $pageNumber is not 1.
            _text.AppendFormat("<tr <?php if ($pageNumber != {0}) echo \"{1}\"; ?> ><td {2}>", pageNumber, css.Replace("\"", "\\\""), span);

            // setup error messages
            string err = String.IsNullOrWhiteSpace(field.ErrorMsg) ? "Invalid Value" : field.ErrorMsg;

            // FullName writes its error message and a fixed caption for each part below, so
            // field.Caption is not shown for it.
            if (field.FieldType != FormGen.FieldTypes.FullName)
            {
                _text.AppendFormat("<div class=\"caption_fields\">{0}</div>", field.Caption);
                _text.AppendFormat("<div class=\"error_message\"><?php if (isset(${0}_invalid_flag)) echo \"{1}\"; ?></div>", field.Name, err.Replace("\"", "\\\""));
            }

            // setup default value
            string attr_value = String.Format("<?php if (isset($_POST['{0}']) && strlen(trim($_POST['{0}'])) > 0) echo htmlspecialchars($_POST['{0}']); else echo \"{1}\"; ?>", field.Name, field.Value.Replace("\"", "\\\""));

            // attr_value is PHP that echoes the posted value, HTML-escaped, when it is non-blank,
            // and otherwise the field's default Value, so a re-shown page keeps what was typed.
            // The choice types below overwrite it with a per-option selected or checked test.
            switch (field.FieldType)
            {
                case FormGen.FieldTypes.TextBox:
                case FormGen.FieldTypes.Email:
                case FormGen.FieldTypes.URL:
                case FormGen.FieldTypes.Title:
                case FormGen.FieldTypes.SSN:
                case FormGen.FieldTypes.Zip:
                case FormGen.FieldTypes.Phone:
                case FormGen.FieldTypes.CellPhone:
                    _text.AppendFormat("<input type=\"text\" class=\"input_width\" name=\"{0}\" value=\"{1}\" />\n", field.Name, attr_value);
                    break;

                case FormGen.FieldTypes.TextArea:
                    _text.AppendFormat("<textarea class=\"input_width\" name=\"{0}\">{1}</textarea>\n", field.Name, attr_value);
                    break;

                case FormGen.FieldTypes.Password:
                    _text.AppendFormat("<input type=\"password\" class=\"input_width\" name=\"{0}\" value=\"{1}\" />\n", field.Name, attr_value);
                    break;

                case FormGen.FieldTypes.FullName:
                    _text.AppendFormat("<div class=\"error_message\"><?php if (isset(${0}_invalid_flag)) echo \"{1}\"; ?></div>", field.Name, err.Replace("\"", "\\\""));
                    _text.AppendLine("<div class=\"caption_fields\">First Name</div>");
                    // The POST key inside attr_value is rewritten from name to name_FIRST (then
                    // _MIDDLE and _LAST), so each input re-shows its own posted part. All three
                    // share the default Value and the one invalid flag.
                    _text.AppendFormat("<input type=\"text\" class=\"input_width1\" name=\"{0}_FIRST\" value=\"{1}\" /></td>\n<td class=\"td_width\">", field.Name, attr_value.Replace("$_POST['" + field.Name + "']", "$_POST['" + field.Name + "_FIRST']"));

                    _text.AppendFormat("<div class=\"error_message\"><?php if (isset(${0}_invalid_flag)) echo \"{1}\"; ?></div>", field.Name, err.Replace("\"", "\\\""));
                    _text.AppendLine("<div class=\"caption_fields\">Middle Name</div>");
                    _text.AppendFormat("<input type=\"text\" class=\"input_width1\" name=\"{0}_MIDDLE\" value=\"{1}\" /></td>\n<td class=\"td_width\">", field.Name, attr_value.Replace("$_POST['" + field.Name + "']", "$_POST['" + field.Name + "_MIDDLE']"));

                    _text.AppendFormat("<div class=\"error_message\"><?php if (isset(${0}_invalid_flag)) echo \"{1}\"; ?></div>", field.Name, err.Replace("\"", "\\\""));
                    _text.AppendLine("<div class=\"caption_fields\">Last Name</div>");
                    _text.AppendFormat("<input type=\"text\" class=\"input_width1\" name=\"{0}_LAST\" value=\"{1}\" />\n", field.Name, attr_value.Replace("$_POST['" + field.Name + "']", "$_POST['" + field.Name + "_LAST']"));
                    break;

                case FormGen.FieldTypes.ComboBox:
                case FormGen.FieldTypes.CountriesList:
                case FormGen.FieldTypes.StatesList:
                case FormGen.FieldTypes.HobbiesList:
                case FormGen.FieldTypes.JobType:
                case FormGen.FieldTypes.JobsList:
                    _text.AppendFormat("<select {0} class=\"input_width\" name=\"{1}{2}\">\n", field.FieldType == FieldTypes.Listbox ? "multiple" : String.Empty, field.Name, field.FieldType == FieldTypes.Listbox ? "[]" : String.Empty);
                   

                    // ComboBox uses the options the user entered. Each list type instead parses
                    // its embedded text resource into a fresh OptionsList.
                    OptionsList table = new OptionsList();

                    switch (field.FieldType)
                    {
                        case FormGen.FieldTypes.ComboBox:
                            table = field.Options;
                            break;

                        case FormGen.FieldTypes.CountriesList:
                            table.Parse(FS.LoadTextResource("/Embedded/Lists/countries.txt"));
                            break;

                        case FormGen.FieldTypes.StatesList:
                            table.Parse(FS.LoadTextResource("/Embedded/Lists/states.txt"));
                            break;

                        case FormGen.FieldTypes.JobsList:
                            table.Parse(FS.LoadTextResource("/Embedded/Lists/jobs.txt"));
                            break;

                        case FormGen.FieldTypes.JobType:
                            table.Parse(FS.LoadTextResource("/Embedded/Lists/jobtypes.txt"));
                            break;

                        case FormGen.FieldTypes.HobbiesList:
                            table.Parse(FS.LoadTextResource("/Embedded/Lists/hobbies.txt"));
                            break;
                    }

                    foreach (Option option in table)
                    {
                        // Option.Name is the submitted value and Option.Value the visible text.
                        // The posted value is matched with strcasecmp, so case is ignored when
                        // marking the selected entry.
                        attr_value = String.Format("<?php if (isset($_POST['{0}']) && strcasecmp($_POST['{0}'], '{1}') == 0) echo 'selected'; ?>", field.Name, option.Name);
                        _text.AppendFormat("<option value=\"{0}\" {2} >{1}</option>\n", option.Name, option.Value, attr_value);
                    }

                    _text.AppendLine("</select>");
                    break;

                case FormGen.FieldTypes.Listbox:
                    _text.AppendFormat("<select multiple class=\"input_width\" name=\"{0}[]\">\n", field.Name);

                    foreach (Option option in field.Options)
                    {
                        // The name[] suffix makes PHP collect the selections into an array, so
                        // in_array tests each Option.Name.
                        attr_value = String.Format("<?php if (isset($_POST['{0}']) && in_array('{1}', $_POST['{0}'])) echo 'selected'; ?>", field.Name, option.Name);
                        _text.AppendFormat("<option value=\"{0}\" {2} >{1}</option>\n", option.Name, option.Value, attr_value);
                    }

                    _text.AppendLine("</select>");
                    break;

                case FormGen.FieldTypes.CheckBox:
                    for (int i = 0; i < field.Options.Count; i++)
                    {
                        // Each box has its own key name_i, and its Value serves as both submitted
                        // value and label. For three options on a field pets, the keys are pets_0,
                        // pets_1 and pets_2.
                        attr_value = String.Format("<?php if (isset($_POST['{0}_{1}']) && strlen(trim($_POST['{0}_{1}'])) > 0) echo 'checked'; ?>", field.Name, i);
                        _text.AppendFormat("<div class=\"input_width\"><input type=\"checkbox\" name=\"{0}_{1}\" value=\"{2}\" {3} /> {2}</div><br />\n", field.Name, i, field.Options[i].Value, attr_value);
                    }

                    break;

                case FormGen.FieldTypes.RadioButton:
                    foreach (Option option in field.Options)
                    {
                        // Radio buttons share one name and submit Option.Value rather than Name,
                        // unlike the select lists.
                        attr_value = String.Format("<?php if (isset($_POST['{0}']) && strcasecmp($_POST['{0}'], '{1}') == 0) echo 'checked'; ?>", field.Name, option.Value);
                        _text.AppendFormat("<div class=\"input_width\"><input type=\"radio\" name=\"{0}\" value=\"{1}\" {2} /> {1}</div><br />\n", field.Name, option.Value, attr_value);
                    }

                    break;

                case FieldTypes.Calendar:
                    // The input's id is set to its name, and the same name is passed to tcal as
                    // controlname.
                    _text.AppendFormat("<div class=\"input_width\"><input type=\"text\" name=\"{0}\" id=\"{0}\" value=\"{1}\" /> <script language=\"JavaScript\">new tcal ({{'controlname' : '{0}'}});</script> </div>", field.Name, attr_value);
                    break;
            }

            _text.AppendLine("</td></tr>\n");
        }


        private void WriteSummaryFunction()
        {
            // GetSummary emits CRLF-terminated name=value lines after a SUBMISSION_TIME line. A
            // field email adds "email=".trim($_POST['email'])."\r\n".
            _text.AppendLine("<?php function GetSummary($includePrivate) {\n $block = 'SUBMISSION_TIME='.date('l jS, F Y h:i:s A').\"\\r\\n\";");

            foreach (Field field in _form.Fields)
            {
                _text.AppendFormat("$block .= {0};\n", GetFieldKVPair(field));
            }

            _text.AppendLine("return $block;\n } ?>");

            // GetCsvLine emits one record: the quoted time, then each field's value in double
            // quotes after a comma, with CR and LF removed, ending with a newline.
            _text.AppendLine("<?php function GetCsvLine($includePrivate) {\n $block = '\"'.date('l jS, F Y h:i:s A').'\"';");

            foreach (Field field in _form.Fields)
            {
                _text.AppendFormat("$block .= ',\"'.{0}.'\"';\n", GetFieldTextValue(field, true));
            }

            _text.AppendLine("return $block.\"\\n\";\n } ?>");
        }

        private void WriteGetters()
        {
            _text.AppendLine("<?php  error_reporting(E_ERROR); \n");
            // These are the globals that ValidateFields and the page markup read. $pageNumber
            // starts at 0, $pagesCount is the page count only when MultiPage is set and 1
            // otherwise, and $confirmPage becomes PHP true or false.
            _text.AppendFormat("$pageNumber = 0; $pagesCount = {0}; $confirmPage = {1};\n", _form.MultiPage ? _form.Pages.Count : 1, _form.ConfirmPage.ToString().ToLower());

            _text.Append("function GetFileFields() { return array(\"\"); }\n");
            // Text values go into PHP double-quoted strings, so any double quotes in them are
            // backslash-escaped.
            _text.AppendFormat("function GetSuccessMsg() {{ return \"{0}\"; }}\n", _form.SuccessMsg.Replace("\"", "\\\""));
            _text.AppendFormat("function GetFormTitle() {{ return \"{0}\"; }}\n", _form.Title.Replace("\"", "\\\""));
            _text.AppendFormat("function GetHeaderPanel() {{ return \"{0}\"; }}\n", _form.HeaderPanel.Replace("\"", "\\\""));
            _text.AppendFormat("function GetFooterPanel() {{ return \"{0}\"; }}\n", _form.FooterPanel.Replace("\"", "\\\""));
            _text.AppendFormat("function GetLeftPanel() {{ return \"{0}\"; }}\n", _form.LeftPanel.Replace("\"", "\\\""));
            _text.AppendFormat("function GetRightPanel() {{ return \"{0}\"; }}\n", _form.RightPanel.Replace("\"", "\\\""));

            // Lookup functions are emitted for every list whether or not the form uses it.
            // GetFieldTextValue calls them to turn a posted key back into display text.
            WriteListGetter("GetCountry", FS.LoadTextResource("/Embedded/Lists/countries.txt"));
            WriteListGetter("GetHobby", FS.LoadTextResource("/Embedded/Lists/hobbies.txt"));
            WriteListGetter("GetState", FS.LoadTextResource("/Embedded/Lists/states.txt"));
            WriteListGetter("GetJob", FS.LoadTextResource("/Embedded/Lists/jobs.txt"));
            WriteListGetter("GetJobType", FS.LoadTextResource("/Embedded/Lists/jobtypes.txt"));
            WriteListGetter("GetMarital", FS.LoadTextResource("/Embedded/Lists/maritals.txt"));

            _text.AppendLine("?>");
        }

        private void WriteListGetter(string name, string list)
        {
            // Key '' maps to 'Unknown', so an empty posted value still finds an entry.
            _text.AppendFormat("function {0}($idx) {{ \n $list = array('' => 'Unknown'", name);

            // Splitting on both \n and \r leaves empty entries between CRLF pairs. The length
            // check skips those, and any line with no | or with more than one.
            foreach (var line in list.Split(new char[] { '\n', '\r' }))
            {
                string[] opts = line.Split('|');
                if (opts.Length == 2)
                {
                    // The split array serves as the format arguments, so a line K|Text adds , 'K'
                    // => 'Text'.
                    _text.AppendFormat(", '{0}' => '{1}'", opts);
                }
            }

            _text.AppendLine(");\n return $list[$idx]; }\n");
        }

        private void WriteConfirmationView()
        {
            // this will write DisplayConfirmation function
            _text.AppendLine("<?php function DisplayConfirmation() {");

            // Each field becomes one PHP call chosen by its type. Text-like types share
            // GeneratePlainField, the list types get their lookup-specific generator, Listbox uses
            // the array form, and CheckBox also passes its option count. Password matches no case
            // and is left out of the confirmation.
            foreach (Field field in _form.Fields)
            {
                switch (field.FieldType)
                {
                    case FieldTypes.TextBox:
                    case FieldTypes.TextArea:
                    case FieldTypes.ComboBox:
                    case FieldTypes.RadioButton:
                    case FieldTypes.Email:
                    case FieldTypes.URL:
                    case FieldTypes.Title:
                    case FieldTypes.SSN:
                    case FieldTypes.Zip:
                    case FieldTypes.Phone:
                    case FieldTypes.CellPhone:
                    case FieldTypes.Calendar:
                        _text.AppendFormat("GeneratePlainField(\"{0}\", \"{1}\");\n", field.Caption.Replace("\"", "\\\""), field.Name.Replace("\"", "\\\""));
                        break;

                    case FieldTypes.CountriesList: _text.AppendFormat("GenerateCountryField(\"{0}\", \"{1}\");\n", field.Caption.Replace("\"", "\\\""), field.Name.Replace("\"", "\\\"")); break;
                    case FieldTypes.StatesList: _text.AppendFormat("GenerateStateField(\"{0}\", \"{1}\");\n", field.Caption.Replace("\"", "\\\""), field.Name.Replace("\"", "\\\"")); break;
                    case FieldTypes.HobbiesList: _text.AppendFormat("GenerateHobbyField(\"{0}\", \"{1}\");\n", field.Caption.Replace("\"", "\\\""), field.Name.Replace("\"", "\\\"")); break;
                    case FieldTypes.JobsList: _text.AppendFormat("GenerateJobField(\"{0}\", \"{1}\");\n", field.Caption.Replace("\"", "\\\""), field.Name.Replace("\"", "\\\"")); break;
                    case FieldTypes.JobType: _text.AppendFormat("GenerateJobTypeField(\"{0}\", \"{1}\");\n", field.Caption.Replace("\"", "\\\""), field.Name.Replace("\"", "\\\"")); break;
                    case FieldTypes.FullName: _text.AppendFormat("GenerateNameField(\"{0}\", \"{1}\");\n", field.Caption.Replace("\"", "\\\""), field.Name.Replace("\"", "\\\"")); break;

                    case FieldTypes.Listbox:
                        _text.AppendFormat("GenerateArrayField(\"{0}\", \"{1}\");\n", field.Caption.Replace("\"", "\\\""), field.Name.Replace("\"", "\\\""));
                        break;

                    case FieldTypes.CheckBox:
                        _text.AppendFormat("GenerateListField(\"{0}\", \"{1}\", {2});\n", field.Caption.Replace("\"", "\\\""), field.Name.Replace("\"", "\\\""), field.Options.Count);
                        break;
                }
            }
            
            _text.AppendLine("} ?>");
        }

        #endregion Writers

        #region Auxilary Functions

        private string GetFieldKVPair(Field field)
        {
            // For a field age this yields "age=".trim($_POST['age'])."\r\n".
            return String.Format("\"{0}=\".", field.Name) + GetFieldTextValue(field, false) + ".\"\\r\\n\"";
        }

        private string GetFieldTextValue(Field field, bool removeCrLf)
        {
            string r = "";

            switch (field.FieldType)
            {
                case FieldTypes.FullName:
                    // The parts are joined with single spaces. An empty middle name leaves two
                    // spaces inside, which the trim below keeps because it only strips the ends.
                    r = String.Format("$_POST['{0}_FIRST'].' '.$_POST['{0}_MIDDLE'].' '.$_POST['{0}_LAST']", field.Name);
                    break;

                case FieldTypes.CheckBox:
                    // CheckBox and Listbox values come from the PHP helpers GetValuesList and
                    // GetValuesArray rather than a single POST entry.
                    r = String.Format("GetValuesList(\"{0}\", {1})", field.Name, field.Options.Count);
                    break;

                case FieldTypes.Listbox:
                    r = String.Format("GetValuesArray(\"{0}\")", field.Name);
                    break;

                case FieldTypes.CountriesList:
                    // The list types map the posted key through the lookup functions that
                    // WriteGetters emits, so the summary shows the text rather than the key.
                    r = String.Format("GetCountry($_POST['{0}'])", field.Name);
                    break;

                case FieldTypes.StatesList:
                    r = String.Format("GetState($_POST['{0}'])", field.Name);
                    break;

                case FieldTypes.HobbiesList:
                    r = String.Format("GetHobby($_POST['{0}'])", field.Name);
                    break;

                case FieldTypes.JobsList:
                    r = String.Format("GetJob($_POST['{0}'])", field.Name);
                    break;

                case FieldTypes.JobType:
                    r = String.Format("GetJobType($_POST['{0}'])", field.Name);
                    break;

                default:
                    r = String.Format("$_POST['{0}']", field.Name);
                    break;
            }

            // Every value is trimmed. For the CSV line, CR and LF are also removed so each record
            // stays on one line.
            r = "trim(" + r + ")";

            return !removeCrLf ? r : "str_replace(array(\"\\r\", \"\\n\"), '', " + r + ")";

        }

        #endregion
     }


}
