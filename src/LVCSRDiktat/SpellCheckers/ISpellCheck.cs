namespace LVCSRDiktat.SpellCheckers
{
    /// <summary>
    /// A text a spell checker walks through.
    /// </summary>
    public interface ISpellCheck
    {
        void Select(int aStart, int aLength);
        int SelectionStart { get; }
    }
}
