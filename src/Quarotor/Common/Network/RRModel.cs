/*
 * Plain data classes for furniture, the home's six furnishing slots and the requests that name a
 * player or furniture item. None of them has behavior: each has an empty constructor and settable
 * members only. RRFurniture nests an RRDetail. HomeFurnituresRoot and RRHomeRoot each wrap one
 * slot record: the first in a field named home, the second in a property named furnitures.
 */
using Quarotor.Common;
using Quarotor.Common.Network;
using Quarotor.Foundation;

namespace Quarotor.Common.Network
{
    // インテリアの構造定義

    // 家具関連情報
    public class RRFurniture
    {
        public RRFurniture() { /* NOP. */ }

        public int    idx { get; set; }
        public int    no { get; set; }
        public int    disp_type { get; set; }
        public int    kind { get; set; }
        public string name { get; set; }
        public string info { get; set; }
        public int    price { get; set; }
        public int    price_sale { get; set; }
        /// <summary>
        /// The display window bounds are strings, not dates, so any parsing or comparison is left
        /// to the code that reads them.
        /// </summary>
        public string disp_start { get; set; }
        public string disp_end { get; set; }
        public int    del { get; set; }
        public string img { get; set; }

        /// <summary>
        /// A purchase date is held both here and in the nested detail; nothing in these classes
        /// keeps the two in step.
        /// </summary>
        public string date_pay { get; set; }
        /// <summary>
        /// Stays null until assigned, since the empty constructor does not create it.
        /// </summary>
        public RRDetail detail { get; set; }
    }

    public class RRDetail
    {
        public RRDetail() { /* NOP. */ }

        public int idx { get; set; }
        public int own_no { get; set; }
        public string date_pay { get; set; }
    }

    public class RRHome
    {
        public RRHome() { /* NOP. */ }

        public int wall { get; set; }
        public int floor { get; set; }
        public int desk { get; set; }
        public int window { get; set; }
        public int deco { get; set; }
        public int chest { get; set; }
    }

    public class HomeFurnituresRoot
    {
        /// <summary>
        /// A public field, unlike every other member in this file, which is an auto-property.
        /// </summary>
        public HomeFurnitures home;
    }

    public class HomeFurnitures
    {
        public HomeFurnitures() { /* NOP. */ }

        /// <summary>
        /// Each slot pairs an int with an image string, extending the plain ints of RRHome.
        /// </summary>
        public int    wall { get; set; }
        public string wall_img { get; set; }
        public int    floor { get; set; }
        public string floor_img { get; set; }
        public int    desk { get; set; }
        public string desk_img { get; set; }
        public int    window { get; set; }
        public string window_img { get; set; }
        public int    deco { get; set; }
        public string deco_img { get; set; }
        public int    chest { get; set; }
        public string chest_img { get; set; }

    }

    // Test：旧方式のパース方法による取得得情報
    public class RRHomeRoot
    {
        public RRHomeRoot()
        {
        }
        /// <summary>
        /// Null until set; the constructor leaves it unassigned.
        /// </summary>
        public RRHomeAlt furnitures { get; set; }
    }
    // Test：旧方式のパース方法による取得得情報
    public class RRHomeAlt
    {
        public RRHomeAlt()
        {
        }
        public int wall { get; set; }
        public int floor { get; set; }
        public int desk { get; set; }
        public int window { get; set; }
        /// <summary>
        /// This slot is named decoration here but deco in RRHome and HomeFurnitures.
        /// </summary>
        public int decoration { get; set; }
        public int chest { get; set; }
    }

    // 購入者情報取得用リクエスト
    public class RRGetInfoRequest
    {
        public RRGetInfoRequest() {}
        public int pid { get; set; }
    }

    // 家具の申請用リクエスト
    public class RRBuyingRequest
    {
        public RRBuyingRequest() { }
        public int fid { get; set; }
    }

    // 装着/着脱用リクエスト
    public class RRExecuteRequest
    {
        public RRExecuteRequest() { }
        /// <summary>
        /// Carries both identifiers used singly by the other two requests, plus a kind.
        /// </summary>
        public int pid { get; set; }
        public int fid { get; set; }
        public int kind { get; set; }
    }


} // end of namespace Quarotor.Common.Network
