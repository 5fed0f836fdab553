using JWT;
using JWT.Serializers;

namespace ElleLix.HistClient.Database
{
   /// <summary>
   /// The static JSON web token calls the HTTP server makes (decode a token's payload, the JSON
   /// serializer), on the decoder of the JWT package.
   /// </summary>
   internal static class JsonWebToken
   {
      public static readonly IJsonSerializer JsonSerializer = new JsonNetSerializer();

      public static string Decode(string token, string key, bool verify)
      {
         return new JwtDecoder(JsonSerializer, new JwtValidator(JsonSerializer, new UtcDateTimeProvider()), new JwtBase64UrlEncoder()).Decode(token, key, verify);
      }
   }
}
