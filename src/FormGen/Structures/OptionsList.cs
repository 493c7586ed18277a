/*
 * Rebuilds the option list from text, one "name|value" pair per line. Parse first empties the
 * list, so it always replaces the list's contents.
 */
namespace FormGen
{
    using System;
    using System.Collections.ObjectModel;

    public class OptionsList : ObservableCollection<Option>
    {
        public void Parse(string list)
        {
            this.Clear();

            if (string.IsNullOrWhiteSpace(list)) return;

            // Splitting on both '\r' and '\n' turns "\r\n" into an empty entry between them, which
            // the part count check then skips.
            string[] lines = list.Split(new char[] { '\n', '\r' });
            foreach (string line in lines)
            {
                string[] parts = line.Split('|');
                // Lines with no '|' or with more than one, such as "a|b|c", are dropped silently.
                // "a|" gives Name "a" and an empty Value.
                if (parts.Length == 2)
                {
                    Option opt = new Option();
                    opt.Name = parts[0].Trim();
                    opt.Value = parts[1].Trim();
                    this.Add(opt);
                }
            }
        }
    }
}
