// Stand-in for the shared library's ProductType: which product of the family is running.
namespace Mars.Common
{
	public enum ProductType
	{
		/// <summary>
		/// The photo capture product, the default of the core application.
		/// </summary>
		InphotoPS
	}
}
