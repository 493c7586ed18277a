/*
 * Defines the enumerations that name a form generator's choices: where styling comes from, the
 * named style slots, preset form kinds, templates, field kinds and upload file categories. Every
 * enum except TemplatesList gives each member a Description attribute from System.ComponentModel,
 * which holds readable display text that differs from the identifier. Only UploadTypes is a
 * bit-flag set; the other enums hold one choice at a time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace FormGen
{
    /// <summary>
    /// Members are numbered from 0, so Template is the default value of an unset StylingSources
    /// field.
    /// </summary>
    public enum StylingSources
    {
        [Description("Use Template")]
        Template,
        [Description("Use CSS file")]
        CssFile,
        [Description("Use CSS Editor")]
        CssEditor
    }
    
    /// <summary>
    /// Ordinals follow declaration order, from body at 0 to confirmation_messages at 16.
    /// Identifiers keep their lowercase, underscored spelling.
    /// </summary>
    public enum PredefinedStyles
    {
        [Description("Main document style")]
        body,
        [Description("The div used to center the webpage in the middle")]
        center_window,
        [Description("The Header Div")]
        header,
        [Description("The text used in the header")]
        header_text,
        [Description("The middle part which contains the form itself")]
        content,
        [Description("The form title")]
        form_title,
        [Description("The text used in the form")]
        description_form,
        [Description("The form Div position")]
        border_form,
        [Description("The tables td width size")]
        td_width,
        [Description("The Caption for text fields")]
        caption_fields,
        /// <summary>
        /// input_width1 and input_width are separate members. The descriptions tell them apart: one
        /// is for field position, the other for field width.
        /// </summary>
        [Description("The text fields position")]
        input_width1,
        [Description("The text fields width size")]
        input_width,
        [Description("The error messages")]
        error_message,
        [Description("Submit button")]
        btn,
        [Description("The Footer Div")]
        footer,
        [Description("The text used in the footer")]
        txt_footer,
        [Description("Thank you message")]
        confirmation_messages
    }

    /// <summary>
    /// Custom is 0, so a FormTypes field that is never assigned reads as a custom form.
    /// </summary>
    public enum FormTypes
    {
        [Description("Custom Form")]
        Custom,
        [Description("Simple Contact Form")]
        SimpleContact,
        [Description("Advanced Contact Form")]
        AdvancedContact,
        [Description("Employment Form")]
        Employment,
        [Description("Support Form")]
        Support,
        [Description("Customer Support Form")]
        CustomerSupport,
        [Description("Billing Form")]
        Billing,
        [Description("Contact and Mailing List Form")]
        ContactAndMailingList,
        [Description("Call Back Order Form")]
        CallBackOrder,
        [Description("Contact Support Form")]
        ContactSupport,
        [Description("Contact, Subject and Product Form")]
        ContactsPlusSubjectPlusProduct,
        [Description("Full Contact Form")]
        FullContactForm
    }

    /// <summary>
    /// Numbering starts at 1, so Green is 2 and Simple is 5. The default value 0 matches no named
    /// template, and these members have no Description.
    /// </summary>
    public enum TemplatesList
    {
        Elegant = 1,
        Green,
        Digital,
        Olive,
        Simple
    }

    public enum FieldTypes
    {
        /// <summary>
        /// Display texts can differ from identifiers. For example, ComboBox is shown as "Select
        /// Menu" and Listbox as "Multiselect Menu".
        /// </summary>
        [Description("Textbox")]
        TextBox,
        [Description("Text Area")]
        TextArea,
        [Description("Select Menu")]
        ComboBox,
        [Description("Multiselect Menu")]
        Listbox,
        [Description("Checkbox")]
        CheckBox,
        [Description("Radio Button")]
        RadioButton,
        [Description("Password")]
        Password,
        [Description("Countries List")]
        CountriesList,
        [Description("States List")]
        StatesList,
        [Description("Email")]
        Email,
        [Description("URL")]
        URL,
        [Description("Full Name")]
        FullName,
        [Description("Title")]
        Title,
        [Description("Social Security Number")]
        SSN,
        [Description("ZIP")]
        Zip,
        [Description("Phone / Fax")]
        Phone,
        [Description("Mobile Phone")]
        CellPhone,
        [Description("Hobbies List")]
        HobbiesList,
        [Description("Job Type")]
        JobType,
        [Description("Jobs List")]
        JobsList,
        [Description("Upload")]
        Upload,
        [Description("Calendar")]
        Calendar
    }

    /// <summary>
    /// Each member is its own bit in a uint, so categories combine with the | operator. For
    /// example, Image | Document = 1 | 8 = 9, and Archive alone is 16.
    /// </summary>
    [Flags]
    public enum UploadTypes : uint
    {
        /// <summary>
        /// No member has the value 0, so a zero value stands for no category and has no
        /// Description.
        /// </summary>
        [Description("Image Files")]
        Image = 1u,
        [Description("Audio Files")]
        Audio = 1u << 1,
        [Description("Video Files")]
        Video = 1u << 2,
        [Description("Documents")]
        Document = 1u << 3,
        [Description("Archives")]
        Archive = 1u << 4,
    }
}
