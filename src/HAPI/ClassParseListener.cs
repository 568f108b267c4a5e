namespace HAPI{

  /// <summary>
  /// Interface for listeners on class protocl parser
  /// </summary>
  public interface ClassParseListener : ParseListener
  {
      /// <summary>
      /// Callback function which is called when an instance class is defined.
      /// </summary>
      /// <param name="className">
      /// Name of the instance class
      /// </param>
      /// <param name="cc">
      /// ClassCollection in which the instance class is defined
      /// </param>
      void InsertClass(string className, ClassCollection cc);
  }
}
