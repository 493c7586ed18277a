<?php
// FormGen page helpers: the page flow, then the functions that the generated code calls.
// Pages are numbered from 0; $pageNumber == $pagesCount is the confirmation step, above it the form is sent.
session_start();

if ($_SERVER['REQUEST_METHOD'] == 'POST')
{
    if (isset($_POST['formgen_page_number'])) $pageNumber = intval($_POST['formgen_page_number']);
    if (isset($_POST['formgen_confirmed'])) $pageNumber = $pagesCount;

    if ($pageNumber == $pagesCount || ValidateFields())
    {
        $pageNumber++;
        if ($pageNumber == $pagesCount && !$confirmPage) $pageNumber++;
        if ($pageNumber > $pagesCount) DoSubmit();
    }
}

function PostedValue($name)
{
    return isset($_POST[$name]) ? $_POST[$name] : '';
}

// validators

function IsValidString($value)
{
    return strlen(trim($value)) > 0;
}

function IsValidEmail($value)
{
    return filter_var(trim($value), FILTER_VALIDATE_EMAIL) !== false;
}

function IsValidURL($value)
{
    return preg_match('/^(https?:\/\/)?[a-z0-9-]+(\.[a-z0-9-]+)+(:\d+)?(\/\S*)?$/i', trim($value)) == 1;
}

function IsValidZIP($value)
{
    return preg_match('/^\d{5}(-\d{4})?$/', trim($value)) == 1;
}

function IsValidSSN($value)
{
    return preg_match('/^\d{3}-?\d{2}-?\d{4}$/', trim($value)) == 1;
}

function IsValidPhone($value)
{
    return preg_match('/^\+?[\d\s().-]+$/', trim($value)) == 1 && preg_match_all('/\d/', $value) >= 7;
}

// the calendar's format: mm/dd/yyyy
function IsValidDate($value)
{
    return preg_match('/^(\d{2})\/(\d{2})\/(\d{4})$/', trim($value), $parts) == 1
        && checkdate(intval($parts[1]), intval($parts[2]), intval($parts[3]));
}

// at least one of the check boxes NAME_0 ... NAME_(count-1) is checked
function IsValidCheckbox($name, $count)
{
    return strlen(GetValuesList($name, $count)) > 0;
}

// uploads of an invalid field are dropped
function DeleteUpload($dir, $name)
{
    if (isset($_SESSION[$name.'_uploaded']) && isset($_SESSION[$name.'_upload_name']))
        @unlink(rtrim($dir, '/\\').'/'.$_SESSION[$name.'_upload_name']);
}

// e-mail

function SendEmail($from, $to, $subject, $body)
{
    return mail($to, $subject, $body, 'From: '.$from);
}

// the files of GetFileFields() go with the mail; upload fields are not in this edition, so it lists none
function SendEmailWithFiles($from, $to, $subject, $body)
{
    return SendEmail($from, $to, $subject, $body);
}

// values of check boxes and multiple selections

function GetValuesList($name, $count)
{
    $values = array();
    for ($i = 0; $i < $count; $i++)
        if (strlen(trim(PostedValue($name.'_'.$i))) > 0) $values[] = trim(PostedValue($name.'_'.$i));
    return implode(', ', $values);
}

function GetValuesArray($name)
{
    return is_array(PostedValue($name)) ? implode(', ', PostedValue($name)) : '';
}

// the confirmation step: one row for each field, with its caption and the value entered

function GeneratePlainField($caption, $name) { GenerateValueField($caption, PostedValue($name)); }

function GenerateValueField($caption, $value)
{
    echo '<tr><td colspan="3"><div class="caption_fields">'.$caption.'</div>'
        .'<div class="input_width">'.nl2br(htmlspecialchars(trim($value))).'</div></td></tr>';
}

function GenerateCountryField($caption, $name) { GenerateValueField($caption, GetCountry(PostedValue($name))); }
function GenerateStateField($caption, $name) { GenerateValueField($caption, GetState(PostedValue($name))); }
function GenerateHobbyField($caption, $name) { GenerateValueField($caption, GetHobby(PostedValue($name))); }
function GenerateJobField($caption, $name) { GenerateValueField($caption, GetJob(PostedValue($name))); }
function GenerateJobTypeField($caption, $name) { GenerateValueField($caption, GetJobType(PostedValue($name))); }
function GenerateArrayField($caption, $name) { GenerateValueField($caption, GetValuesArray($name)); }
function GenerateListField($caption, $name, $count) { GenerateValueField($caption, GetValuesList($name, $count)); }

function GenerateNameField($caption, $name)
{
    $parts = array(PostedValue($name.'_FIRST'), PostedValue($name.'_MIDDLE'), PostedValue($name.'_LAST'));
    GenerateValueField($caption, implode(' ', array_filter(array_map('trim', $parts), 'strlen')));
}
?>
