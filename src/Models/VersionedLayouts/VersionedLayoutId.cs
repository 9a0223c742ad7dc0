namespace Calrara.Fx.Models.VersionedLayouts
{
    /// <summary>
    /// The id of a versioned layout. Two ids with the same value are equal, so it can key a
    /// dictionary.
    /// </summary>
    public class VersionedLayoutId
    {
        /// <summary>
        /// The layout's numeric id.
        /// </summary>
        public int Value { get; set; }

        public override bool Equals(object obj) => obj is VersionedLayoutId other && other.Value == Value;

        public override int GetHashCode() => Value.GetHashCode();
    }
}
