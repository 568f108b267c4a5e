/*
 * Prints parse errors with their line numbers to standard error. InsertClass parses className +
 * ".net" ("Foo" gives "Foo.net") into cc with itself as listener, and logs ExceptionIxsazo
 * failures rather than rethrowing them.
 */
namespace HAPI
{
	public class DefaultClassParseListener : ClassParseListener, ParseListener
    {
		public void ParseError(System.UInt64 line, string msg)
        {
			System.Console.Error.WriteLine("Parse error in line " + line + ": " + msg);
        }
		public void InsertClass(string className, ClassCollection cc)
        {
			try
            {
				cc.ParseClasses(className + ".net", this);
            }
			catch (ExceptionIxsazo e)
            {
				System.Console.Error.WriteLine("Parsing failed: " + e.Message);
            }
        }
    }
}
