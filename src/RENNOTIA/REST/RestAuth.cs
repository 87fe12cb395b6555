/*
 * Holds the user_masters_id and unique_token pair that makes up the authentication data.
 */
namespace RENNOTIA.REST
{
    // 認証情報のデータ型
    public struct RestAuth
    {
        public int user_masters_id;
        public string unique_token;
    }
}
