/*
 * Data for one entry in a product's detail array, with a copy helper that SHPItem.Clone calls for
 * each element.
 */
using UnityEngine;

// 商店商品詳細用クラス
public class SHPItemDetail
{
    public int idx;
    public string name;//	string	商品/航渉ブックの名前
	public int gno;//	int	GNO 詳細情報を持つ場合は必要。内容はNO
    public int no;// 	int	商品のNO
	public string img;//	string	画像情報
	public string content;//	string	説明文
	public int kind;//	int	詳細種別
	public int cid;
	public string img_cid;
	public string voice_cid;
	public string name_cid;
	public int num;//	int	つける値段

    /// <summary>
    /// Copies every field one by one; all are ints or strings, and strings are immutable, so the
    /// copy and the source can change independently.
    /// </summary>
    public SHPItemDetail Clone()
    {
        SHPItemDetail copyDetail = new SHPItemDetail();

        copyDetail.idx = this.idx;
        copyDetail.name = this.name;
        copyDetail.gno = this.gno;
        copyDetail.no = this.no;
        copyDetail.img = this.img;
        copyDetail.content = this.content;
        copyDetail.kind = this.kind;
        copyDetail.cid = this.cid;
        copyDetail.img_cid = this.img_cid;
        copyDetail.voice_cid = this.voice_cid;
        copyDetail.name_cid = this.name_cid;
        copyDetail.num = this.num;

        return copyDetail;
    }

}
