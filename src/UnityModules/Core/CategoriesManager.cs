using System.Collections.Generic;

namespace UnityModules.Core
{
    /// <summary>
    /// Categories keyed by name; a second category with the same name replaces the first.
    /// </summary>
    public class CategoriesManager
    {
        private static Dictionary<string, Category> Categories = new Dictionary<string, Category>();

        public static void AddCategory(Category category)
        {
            Categories[category.GetName()] = category;
        }

        public static Category GetCategory(string Name)
        {
            if (Categories.ContainsKey(Name)) return Categories[Name];
            return null;
        }
    }
}
