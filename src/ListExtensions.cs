using System.Collections.Generic;

public static class ListExtensions
{
    /// <summary>
    /// List.Contains without allocating: a plain loop with Equals. A null list contains nothing.
    /// </summary>
    public static bool ContainsNoAlloc<T>(this List<T> list, T item)
    {
        if (list == null)
        {
            return false;
        }
        EqualityComparer<T> comparer = EqualityComparer<T>.Default;
        for (int i = 0; i < list.Count; i++)
        {
            if (comparer.Equals(list[i], item))
            {
                return true;
            }
        }
        return false;
    }
}
