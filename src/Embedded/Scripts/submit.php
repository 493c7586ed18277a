<?php
// What the page shows instead of the fields: the values entered on the confirmation step, the success
// message once the form is sent. Then the button: Next on all pages but the last, else Submit.
if ($pageNumber > $pagesCount)
    echo '<tr><td colspan="3"><div class="confirmation_messages">'.GetSuccessMsg().'</div></td></tr>';
else if ($pageNumber == $pagesCount)
    DisplayConfirmation();

function GenerateSubmitButton()
{
    global $pageNumber, $pagesCount;
    if ($pageNumber > $pagesCount) return;
    echo '<tr><td colspan="3">';
    if ($pageNumber == $pagesCount) echo '<input type="hidden" name="formgen_confirmed" value="1" />';
    echo '<input type="submit" class="btn" value="'.($pageNumber + 1 < $pagesCount ? 'Next' : 'Submit').'" /></td></tr>';
}
?>
