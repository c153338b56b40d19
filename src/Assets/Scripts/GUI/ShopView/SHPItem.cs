public class SHPItem
{
    public int idx;//	int	商品ID
	public int no;// 	int	商品番号
	public string sku;//	string	Mobage SKU ID（モバコイン購入時に必要。UIには表示されないので無視してok)
	public string name;//	string	商品の名前
	public int kind;//	int	商品の種類
	public int disp_type;//	int	商品の表示タイプ 0：通常、１：期間限定で残り数を表示する
	public int dtl_kind;// 	int	品目コード【詳細】
	public string img;//	string	アイコンファイル名
	public int num;//	int	購入数量
	public int price;//	int	購入金額
	public string date_start;//	string	開始日時
	public string date_end;//	string	終了日時
    public string date_disp;// 末日を「yyyy年MM月dd日」の表示に変更
	public string info;//	string	紹介文言
	public int flg;//	int	購入可能ステータス
	public int max;//	int	数量制限が無い場合は 0
	public int now;//	int	数量制限が無い場合は 0
    public SHPItemDetail[] detail;

    public SHPItem()
    {
        // Default Constructor
    }

    public SHPItem Clone()
    {
        SHPItem copyItem = new SHPItem();
        copyItem.idx = this.idx;
        copyItem.no = this.no;
        copyItem.sku = this.sku;
        copyItem.name = this.name;
        copyItem.kind = this.kind;
        copyItem.disp_type = this.disp_type;
        copyItem.dtl_kind = this.dtl_kind;
        copyItem.img = this.img;
        copyItem.num = this.num;
        copyItem.price = this.price;
        copyItem.date_start = this.date_start;
        copyItem.date_end = this.date_end;
        copyItem.date_disp = this.date_disp;
        copyItem.info = this.info;
        copyItem.flg = this.flg;
        copyItem.max = this.max;
        copyItem.now = this.now;

        SHPItemDetail[] copyDetail = null;
        if (this.detail != null)
        {
            copyDetail = new SHPItemDetail[this.detail.Length];
            for (int i = 0; i < this.detail.Length; i++)
            {
                copyDetail[i] = new SHPItemDetail();
                copyDetail[i] = this.detail[i].Clone();
            }
            copyItem.detail = copyDetail;
        }

        return copyItem;
    }
}
