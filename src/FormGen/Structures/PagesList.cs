/*
 * Bindable list of pages. AddDefaultPage adds one page titled "New Page" only when the list is
 * empty.
 */
namespace FormGen
{
    using System.Collections.ObjectModel;

    public class PagesList : ObservableCollection<Page>
    {
        public void AddDefaultPage()
        {
            if (this.Count == 0)
            {
                this.Add(new Page() { Title = "New Page" });
            }
        }
    }
}
