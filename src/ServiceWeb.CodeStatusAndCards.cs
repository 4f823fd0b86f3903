/*
 * Reads and writes plaques, pause messages, stored card tokens and account Stripe ids through the
 * shared MobileService client, and calls its custom APIs for code notifications and typing
 * signals. No method lets an exception escape; each turns a failure into a return value such as
 * "OK"/"IMP"/"Error", the exception message, null, an empty list or false. Lookups fetch every row
 * matching a filter with ToListAsync and use only the first one. GetCards depends on Utilisateur
 * already being set.
 */
using System;
using System.Collections.Generic;
using Java.Util.Zip;
using Android.Graphics;
using Newtonsoft.Json.Linq;
using Android.Media;
using Android.Provider;
using Microsoft.WindowsAzure.MobileServices;
using System.Threading.Tasks;

namespace Bravarel
{
	public partial class ServiceWeb
	{
		/// <summary>
		/// Only the first plaque matching code gets the new status; with no match, plaque[0] throws
		/// and the catch returns "IMP".
		/// </summary>
		public async Task<string> ServiceChangeCode(string code, int status)
		{
			try
			{
				var plaque = await MobileService.GetTable<Plaque>().Where(x => x.plaque == code).ToListAsync();
				plaque[0].status = status;
				await MobileService.GetTable<Plaque>().UpdateAsync(plaque[0]);
				return "OK";
			}
			catch
			{
				return "IMP";
			}
		}

		/// <summary>
		/// Status is sent as text; the API reply is ignored, so "OK" only means the call did not
		/// throw.
		/// </summary>
		public async Task<string> ServiceNotification(string code, string iduser, int status)
		{
			try
			{
				JObject Donnes;

				Donnes = new JObject();
				Donnes.Add("code", code);
				Donnes.Add("iduser", iduser);
				Donnes.Add("status", status.ToString());
				await MobileService.InvokeApiAsync("notificationcodeactive", Donnes);
				return "OK";
			}
			catch (Exception ex)
			{
				return "IMP";
			}
		}

		/// <summary>
		/// On failure the exception message is returned instead of "OK", so callers must compare
		/// against "OK".
		/// </summary>
		public async Task<string> InsertMessage(Pausemessage pm)
		{
			try
			{
				await MobileService.GetTable<Pausemessage>().InsertAsync(pm);
				return "OK";
			}
			catch (Exception ex)
			{
				return ex.Message;
			}
		}

		/// <summary>
		/// Three outcomes: the matching plaque, a new empty Plaque when nothing matches, or null
		/// when the query throws.
		/// </summary>
		public async Task<Plaque> GetPlaqueById(string idcode)
		{
			try
			{
				var plaque = await MobileService.GetTable<Plaque>().Where(x => x.id == idcode).ToListAsync();
				if (plaque.Count > 0)
				{
					return plaque[0];
				}
				else
				{
					return new Plaque();
				}
			}
			catch (Exception ex)
			{
				return null;
			}
		}

		public async Task<bool> SendIsTyping(string plaque, string pseudo, string idinterlocuteur, bool istyping)
		{
			try
			{
				JObject Donnes;

				Donnes = new JObject();
				Donnes.Add("plaque", plaque);
				Donnes.Add("pseudo", pseudo);
				Donnes.Add("idr", idinterlocuteur);
				Donnes.Add("istyping", istyping.ToString());
				var Resultat = await MobileService.InvokeApiAsync("istyping2", Donnes);
				// True only when the value Parse reads for "message" contains "Message Sent"; any
				// other reply or exception gives false.
				if (Parse(Resultat, "message").Contains("Message Sent"))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch
			{
				return false;
			}
		}

		public async Task<List<TokenDB>> GetCards()
		{
			// Both the current user's id and email must match a stored card row.
			return await GetCreditCards(Utilisateur.id, Utilisateur.email);
		}

		public async Task<List<TokenDB>> GetCreditCards(string id, string email)
		{
			try
			{
				return await MobileService.GetTable<TokenDB>().Where(x => x.idaccount == id && x.useremail == email).ToListAsync();
			}
			catch 
			{
				// A failed query returns an empty list, the same result as having no cards.
				return new List<TokenDB>();
			}
		}

		public async Task<string> ServiceInsertCard(string idAccount, string token, string email, string last4, string type, string idcard, string firstname, string lastname)
		{
			try
			{
				TokenDB card = new TokenDB
				{
					idaccount = idAccount,
					token = token,
					useremail = email,
					lastfour = last4,
					type = type,
					idcard = idcard,
					firstname = firstname,
					lastname = lastname
				};

				await MobileService.GetTable<TokenDB>().InsertAsync(card);
				return "OK";
			}
			catch (Exception ex)
			{
				return ex.Message;
			}
		}

		public async Task<string> ServiceChangeIdStripeAccount(Account accountUp)
		{
			try
			{
				// Matches by email and copies only idstripe onto the first match; "Error" covers
				// both no account and an exception.
				var account = await MobileService.GetTable<Account>().Where(x => x.email == accountUp.email).ToListAsync();
				if (account.Count > 0)
				{
					account[0].idstripe = accountUp.idstripe;
					await MobileService.GetTable<Account>().UpdateAsync(account[0]);
					return "OK";
				}
				else
				{
					return "Error";
				}
			}
			catch
			{
				return "Error";
			}
		}

		public async Task<string> GetIdStripeAccountDriver(string id)
		{
			try
			{
				var account = await MobileService.GetTable<Account>().Where(x => x.id == id).ToListAsync();
				if (account.Count > 0)
				{
					return account[0].idstripe;
				}
				else
				{
					// No account gives an empty string, while a failed query gives "Error", so
					// callers must tell these apart from a real id.
					return string.Empty;
				}
			}
			catch
			{
				return "Error";
			}
		}
	}
}
