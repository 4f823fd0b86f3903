// Stand-in for the Azure Mobile Services client (Microsoft.WindowsAzure.MobileServices): custom APIs,
// tables and their queries, answered by the in-process backend replacement (Backend.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Microsoft.WindowsAzure.MobileServices
{
	public class MobileServiceClient
	{
		/// <summary>The backend runs in process, so the address is not used.</summary>
		public MobileServiceClient(string applicationUrl) { }

		public MobileServiceUser CurrentUser { get; set; }

		public void Logout() => CurrentUser = null;

		public Task<JToken> InvokeApiAsync(string apiName, JToken body) => Backend.Run(() => Backend.Invoke(apiName, body as JObject ?? new JObject(), CurrentUser?.UserId));

		public IMobileServiceTable<T> GetTable<T>() => new MobileServiceTable<T>(rows => rows);
	}

	public class MobileServiceUser
	{
		public MobileServiceUser(string userId) { UserId = userId; }

		public string UserId { get; }
	}

	public interface IMobileServiceTableQuery<T>
	{
		IMobileServiceTableQuery<T> Where(Expression<Func<T, bool>> predicate);
		IMobileServiceTableQuery<T> OrderByDescending<TKey>(Expression<Func<T, TKey>> keySelector);
		IMobileServiceTableQuery<T> Take(int count);
		Task<List<T>> ToListAsync();
	}

	public interface IMobileServiceTable<T> : IMobileServiceTableQuery<T>
	{
		Task InsertAsync(T item);
		Task UpdateAsync(T item);
		Task DeleteAsync(T item);
	}

	/// <summary>The table named after T; a query runs its steps, in order, over the deserialized rows.</summary>
	sealed class MobileServiceTable<T> : IMobileServiceTable<T>
	{
		static readonly string name = typeof(T).Name;
		readonly Func<IEnumerable<T>, IEnumerable<T>> query;

		internal MobileServiceTable(Func<IEnumerable<T>, IEnumerable<T>> query) { this.query = query; }

		IMobileServiceTableQuery<T> Then(Func<IEnumerable<T>, IEnumerable<T>> step) => new MobileServiceTable<T>(rows => step(query(rows)));

		public IMobileServiceTableQuery<T> Where(Expression<Func<T, bool>> predicate)
		{
			var test = predicate.Compile();
			return Then(rows => rows.Where(test));
		}

		public IMobileServiceTableQuery<T> OrderByDescending<TKey>(Expression<Func<T, TKey>> keySelector)
		{
			var key = keySelector.Compile();
			return Then(rows => rows.OrderByDescending(key));
		}

		public IMobileServiceTableQuery<T> Take(int count) => Then(rows => rows.Take(count));

		public Task<List<T>> ToListAsync() => Backend.Run(() => query(Backend.Rows(name).Select(r => r.ToObject<T>())).ToList());

		public Task InsertAsync(T item) => Backend.Run(() =>
		{
			var row = Backend.Add(name, JObject.FromObject(item));
			using (var reader = row.CreateReader())
				JsonSerializer.CreateDefault().Populate(reader, item);
			return row;
		});

		/// <summary>Writes every member of the item over the stored row (members only the backend keeps stay).</summary>
		public Task UpdateAsync(T item) => Backend.Run(() =>
		{
			var row = JObject.FromObject(item);
			var stored = Backend.Existing(name, Backend.Key(row));
			foreach (var member in row.Properties())
				stored[member.Name] = member.Value;
			return stored;
		});

		public Task DeleteAsync(T item) => Backend.Run(() =>
		{
			var stored = Backend.Existing(name, Backend.Key(JObject.FromObject(item)));
			stored.Remove();
			return stored;
		});
	}
}

// Named by a using line of the app (the SDK's platform extensions); nothing in it is used.
namespace Microsoft.WindowsAzure.MobileServices.Ext
{
	internal static class Declared
	{
	}
}
