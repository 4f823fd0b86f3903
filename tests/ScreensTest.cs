/*
 * Opens each screen in turn under three device languages and checks one label per screen. The
 * first eight labels of each InlineData row follow the order of screens. An offer in the device
 * language is stored first, so the offers screen has a row to show and to tap.
 */
using Android;
using Bravarel;
using Xunit;

public class ScreensTest : AppTest
{
	static readonly string[] screens = { "ReglagesActivity", "CompteActivity", "NousContacterActivity", "PaiementActivity", "NouvCardActivity", "CardInputActivity", "OfferActivity", "PaiementOffreActivity" };

	/// <summary>The offer put in the device language is the offers screen's label; paying one starts from its row.</summary>
	[Theory]
	[InlineData("fr-FR", "Débloquer un utilisateur", "Supprimer votre compte", "Besoin d'aide ?", "Aucune carte ajoutée.", "Ajoutez une carte bancaire pour payer vos offres.", "Nom sur la carte", "Petit pack", "2 codes de plus")]
	[InlineData("en-US", "Unblock an user", "Delete your account", "Need help?", "No card added.", "Add a bank card to pay for your offers.", "Name on card", "Small pack", "2 more codes")]
	[InlineData("es-ES", "Desbloquear un usuario", "Eliminar su cuenta", "¿Necesita ayuda?", "Ninguna tarjeta añadida.", "Añada una tarjeta bancaria para pagar sus ofertas.", "Nombre en la tarjeta", "Paquete pequeño", "2 códigos más")]
	public void EachScreenOpensWithItsLabelsInTheDeviceLanguage(string culture, params string[] labels)
	{
		Language(culture);
		// The offer's language is read from StaticClass.langueTel after Language has set the
		// culture, so the offer passes the device-language filter. Its title and service are the
		// labels checked on the two offer screens.
		Row(new Offres { title = labels[6], prestation = labels[7], price = "2.99", nbcode = "2", langue = StaticClass.langueTel, importance = "1" });
		for (int i = 0; i < screens.Length; i++)
		{
			// The offer payment screen has no start of its own here: it opens by tapping the first
			// row of the offers screen, which the previous iteration left on top.
			if (screens[i] == "PaiementOffreActivity")
				Device.Row("list", 0, "layoutmodif");
			else
				Device.Start(screens[i]);
			Assert.Equal(screens[i], Device.Top.GetType().Name);
			Assert.Contains(labels[i], Device.Screen());
		}
	}
}
