using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;

namespace Bravarel
{
    public class PlaquesAdapter : BaseAdapter<PlaqueWithMsg>
    {
        List<PlaqueWithMsg> list;

        public PlaquesAdapter(Activity activity, List<PlaqueWithMsg> list, ServiceWeb sw, string packageName, string idCodeSelected)
        {
            this.list = list;
        }

        public override long GetItemId(int position) { return position; }
        public override PlaqueWithMsg this[int position] { get { return list[position]; } }
        public override int Count { get { return list.Count; } }
        public override View GetView(int position, View convertView, ViewGroup parent) { return null; }
        public void userWantToChangeStatus() { }
        public void swapItems(List<PlaqueWithMsg> items) { list = items; }
        public void setIsMyCodeListShown(bool shown) { }
        public int updateNbSharedCodeWhenDeletedOneUser(int positionPlaque) { return 0; }
    }
}
