namespace   HAPI
{
 
/// <summary>
/// Interface for listeners on the parser.
/// </summary>
///

 public interface ParseListener
 {
    /// <summary>
    /// Warn about parse errors.
    /// </summary>
    /// <param name="position">
    /// The location of the error in the file being parsed.
    /// </param>
    ///
    /// <param name="msg">
    /// A message describing the error.
    /// </param>
    ///
    void ParseError( ulong  position,  string  msg);

 }
}
