using Android;
using Xunit;

public class ScreensTest : AppTest
{
	[Fact]
	public void SettingsOpenWithTheirLabelsInTheDeviceLanguage()
	{
		Language("fr-FR");
		Device.Start("ReglagesActivity");
		Assert.Contains("Débloquer un utilisateur", Device.Screen());
	}
}
