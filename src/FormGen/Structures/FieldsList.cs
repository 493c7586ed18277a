/*
 * Holds an observable list of Field objects with lookup helpers. Each lookup scans the list from
 * the start, and name matching ignores case.
 */
namespace FormGen
{
    using System.Collections.ObjectModel;

    public class FieldsList : ObservableCollection<Field>
    {
        public bool ContainsField(string fieldName)
        {
            // Reuses the name indexer, so it follows the same case-insensitive match.
            return (this[fieldName] != null);
        }

        public Field this[string fieldName]
        {
            get
            {
                foreach (Field field in this)
                {
                    // The third argument makes the comparison ignore case, so "Email" matches
                    // "email". If two names differ only in case, the earlier field wins.
                    if (string.Compare(field.Name, fieldName, true) == 0)
                    {
                        return field;
                    }
                }

                // An unknown name yields null rather than an exception.
                return null;
            }
        }

        public bool ContainsType(FieldTypes type)
        {
            foreach (Field field in this)
            {
                if (field.FieldType == type)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
