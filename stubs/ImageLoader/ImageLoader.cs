// Stand-in for the Universal Image Loader binding: it only records which image an ImageView shows.
namespace Com.Nostra13.Universalimageloader.Core
{
	public class ImageLoader : Java.Lang.Object
	{
		public static ImageLoader Instance { get; } = new ImageLoader();

		public void Init(ImageLoaderConfiguration configuration) { }

		/// <summary>
		/// Only stores the uri on the view; the real loader requires Init first and loads, caches
		/// and shows the bitmap asynchronously.
		/// </summary>
		public void DisplayImage(string uri, Android.Widget.ImageView imageView) => imageView.uri = uri;
	}

	public class DisplayImageOptions
	{
		public class Builder
		{
			public Builder ConsiderExifParams(bool considerExifParams) => this;
			public Builder CacheInMemory(bool cacheInMemory) => this;
			public Builder CacheOnDisk(bool cacheOnDisk) => this;
			public DisplayImageOptions Build() => new DisplayImageOptions();
		}
	}

	public class ImageLoaderConfiguration
	{
		public class Builder
		{
			public Builder(Android.Content.Context context) { }
			public Builder MemoryCacheSize(int memoryCacheSize) => this;
			public Builder DiskCacheSize(int maxCacheSize) => this;
			public Builder DefaultDisplayImageOptions(DisplayImageOptions options) => this;
			public Builder ThreadPoolSize(int threadPoolSize) => this;
			public ImageLoaderConfiguration Build() => new ImageLoaderConfiguration();
		}
	}
}
