// Stand-in for the Stripe card component (Xamarin component), a billing service: the card view takes
// what the user typed and checks the card for real; creating a token answers unpaid (no token)
// unless a test's own call has set IssuesTokens.
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Stripe
{
	/// <summary>Takes the typed card as "NUMBER MM/YY CVC".</summary>
	public class StripeView : Android.Widget.EditText
	{
		public Card Card
		{
			get
			{
				var parts = Text.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				return new Card(parts.ElementAtOrDefault(0) ?? "", parts.ElementAtOrDefault(1) ?? "", parts.ElementAtOrDefault(2) ?? "");
			}
		}
	}

	public class Card
	{
		readonly string number, expiry, cvc;

		public Card(string number, string expiry, string cvc)
		{
			this.number = number;
			this.expiry = expiry;
			this.cvc = cvc;
		}

		public string Name { get; set; }
		public string Last4 => number.Length >= 4 ? number.Substring(number.Length - 4) : number;
		public string Type => number.StartsWith("4") ? "Visa" : number.StartsWith("5") ? "MasterCard" : number.StartsWith("34") || number.StartsWith("37") ? "American Express" : "Unknown";
		public bool IsCardValid => IsNumberValid && IsValidExpiryDate && IsValidCvc;
		public bool IsValidCvc => (cvc.Length == 3 || cvc.Length == 4) && cvc.All(char.IsDigit);

		/// <summary>13 to 19 digits passing the Luhn check.</summary>
		public bool IsNumberValid
		{
			get
			{
				if (number.Length < 13 || number.Length > 19 || !number.All(char.IsDigit))
					return false;
				int sum = number.Reverse().Select((c, i) => (c - '0') * (i % 2 == 1 ? 2 : 1)).Sum(d => d > 9 ? d - 9 : d);
				return sum % 10 == 0;
			}
		}

		/// <summary>MM/YY whose month has not ended yet.</summary>
		public bool IsValidExpiryDate
		{
			get
			{
				var parts = expiry.Split('/');
				if (parts.Length != 2 || !int.TryParse(parts[0], out int month) || !int.TryParse(parts[1], out int year) || month < 1 || month > 12)
					return false;
				return new DateTime(2000 + year % 100, month, 1).AddMonths(1) > DateTime.Now;
			}
		}
	}

	public class Token
	{
		public string Id { get; set; }
	}

	public static class StripeClient
	{
		public static string DefaultPublishableKey { get; set; }

		/// <summary>Set only by a test's own call; otherwise no token is ever issued.</summary>
		public static bool IssuesTokens { get; set; }

		public static Task<Token> CreateToken(Card card, string publishableKey) => Task.FromResult(IssuesTokens ? new Token { Id = "tok_" + Guid.NewGuid().ToString("N") } : null);
	}
}
