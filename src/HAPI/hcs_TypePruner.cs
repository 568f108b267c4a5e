namespace HAPI
{
/// <summary>
/// Pruner classes exist to convert C size_t objects to C# ulong, which is a clean conversion ont 64 bit.
/// C size_t is 32 bit on 32 bit computers, and 64 bit on 64 bit computers,
/// so it is impossble to convert it to one c# unsigned type.
/// </summary>

	internal class hcs_TypePruner
	{
		/// <summary>
		/// Identity on ulong. This is the single place where a size_t width conversion would go.
		/// </summary>
		public static ulong prune(ulong i)
		{
			return i;
		}		
	}
}
