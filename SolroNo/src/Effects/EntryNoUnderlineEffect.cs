/*
 * Hands the effect name to RoutingEffect, which resolves the matching platform implementation.
 */
using Xamarin.Forms;

namespace SolroNo.Effects
{
    public class EntryNoUnderlineEffect : RoutingEffect
    {
        public EntryNoUnderlineEffect() : base("Xamarin.EntryNoUnderlineEffect")
        {
        }
    }
}
