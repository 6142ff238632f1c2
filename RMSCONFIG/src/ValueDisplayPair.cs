namespace RMSCONFIG
{
    /// <summary>
    /// A value with its display text, for binding combo boxes (ValueMember "Value", DisplayMember "Display").
    /// </summary>
    public class ValueDisplayPair<TValue, TDisplay>
    {
        public TValue Value { get; private set; }
        public TDisplay Display { get; private set; }

        public ValueDisplayPair(TValue value, TDisplay display)
        {
            Value = value;
            Display = display;
        }

        public override string ToString() { return Display?.ToString(); }
    }
}
