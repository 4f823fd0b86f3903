/*
 * Holds three shared marker strings as static fields, which any code can reassign.
 */
namespace Bravarel
{
	public static class Particule
	{
		public static string PlusieursUtilisateurs = "$$$$";
		public static string PlusieursUtilisateursRetour = "€€€€";
		public static string Vide = "Empty";
	}
}
