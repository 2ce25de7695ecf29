/*
 * Picks the list item template for a Favorite from its Type. Case, Goal and Maturity each map to a
 * matching template property set in XAML, and any other type gets null.
 */
using System;
using SolroNo.Models;
using Xamarin.Forms;

namespace SolroNo.Helpers
{
    public class FavoritesDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate CaseTemplate { get; set; }
        public DataTemplate GoalTemplate { get; set; }
        public DataTemplate MaturityTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Every item must be a Favorite. For any other item the cast gives null, and reading
            // Type then throws.
            Favorite favorite = item as Favorite;

            switch (favorite.Type)
            {
                case FavoriteType.Case:
                    return CaseTemplate;
                case FavoriteType.Goal:
                    return GoalTemplate;
                case FavoriteType.Maturity:
                    return MaturityTemplate;
                default:
                    return null;
            }
        }
    }
}
