using UnityEngine;

// 商店所持一覧クラス
public class SHPOwnItem
{
    public int idx;//	int	商品ID
    public int own_num;//	int	所持数量
    public int buy_num;//	int	購入済数量
    public int get_num;//	int	取得数量
    public int use_num;//	int	レシピ使用済数量

    public int id;//	int	商品番号
	public string name;//	string	商品/航渉ブックの名前
	public string content;//	string	説明文
	public string img;//	string	アイコンファイル名
	public int effect;//	int	商品の効果
	public int kind;//	int	品目
	public string unit;//	string	単位
}
