namespace HAPI
{
  /// <summary>
  /// Interface applied to discrete nodes with numeric states.
  /// </summary>
  public interface NumericDiscreteNode
  {
    long GetStateIndex(double value);
    /// <summary>
    /// State indices are ulong here, but GetStateIndex returns a signed long.
    /// </summary>
    double GetStateValue(ulong s);
    void SetStateValue(ulong s, double v);
    double GetQuantile (double probability);
  }
}
