using Xamarin.Forms;

namespace SolroNo.Behaviors
{
    /// <summary>
    /// Moves the focus to NextEntry when the user completes the attached entry (the return key),
    /// so a form can be filled in one field after another.
    /// </summary>
    public class NextEntryBehavior : Behavior<Entry>
    {
        /// <summary>
        /// Set in XAML with x:Reference to the entry that follows.
        /// </summary>
        public Entry NextEntry { get; set; }

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.Completed += OnCompleted;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.Completed -= OnCompleted;
            base.OnDetachingFrom(bindable);
        }

        void OnCompleted(object sender, System.EventArgs e)
        {
            NextEntry.Focus();
        }
    }
}
