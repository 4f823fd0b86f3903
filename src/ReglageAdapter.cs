using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;

namespace Bravarel
{
    /// <summary>
    /// Rows of the settings and account lists: one label each, in the order given, since clicks index
    /// the same array.
    /// </summary>
    public class ReglageAdapter : BaseAdapter<string>
    {
        readonly List<string> labels;
        readonly Activity context;
        bool isTutorialOn;

        public ReglageAdapter(Activity activity, List<string> labels)
        {
            context = activity;
            this.labels = labels;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override string this[int position]
        {
            get { return labels[position]; }
        }

        public override int Count
        {
            get { return labels.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.ReglageRow, null);
            view.FindViewById<TextView>(Resource.Id.txt_reglage).Text = labels[position];
            return view;
        }

        /// <summary>
        /// Takes the saved flag as text, "true" or "false".
        /// </summary>
        public void setIsTuorilaOn(string value)
        {
            isTutorialOn = Reglages.SringToBool(value);
        }

        public bool getIsTutorialOn()
        {
            return isTutorialOn;
        }
    }
}
