/*
 * Enumerations for a character's facing side, its movement pattern and its character type.
 */
namespace StrikeBeatrice
{
    //○ゆっくりの左右方向
    public enum Side
    {
        left,
        right
    }

    //○行動様式
    public enum Move
    {
        straight,//ストレート
        zigzag//ジグザグ
    }

    public enum YukkuriType
    {
        reimu,
        suireimu,
        marisa,
        dosmarisa,
    }

}
