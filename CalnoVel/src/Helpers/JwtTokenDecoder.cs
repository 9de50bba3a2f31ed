/*
 * Decodes a JWT's payload and writes it to the given logger; any failure becomes an error log line
 * instead of an exception.
 */
using JWT;
using CalnoVel.Managers;
using JWT.Serializers;

namespace CalnoVel.Helpers
{
    public class JwtTokenDecoder
    {
        public static void LogDecodedToken(ILogManager logger, string token)
        {
            try
            {
                IJsonSerializer serializer = new JsonNetSerializer();

                IDateTimeProvider provider = new UtcDateTimeProvider();

                IJwtValidator validator = new JwtValidator(serializer, provider);

                IBase64UrlEncoder urlEncoder = new JwtBase64UrlEncoder();

                IJwtDecoder decoder = new JwtDecoder(serializer, validator, urlEncoder);

                // verify: false skips signature and expiry validation, so the token is only
                // base64url-decoded and parsed.
                var decodedToken=decoder.Decode(token, "", verify: false);
                logger.LogInfo("Decoded token=", decodedToken);
            }
            catch (System.Exception e)
            {
                logger.LogError("Failed to log decoded token, msg=", e.Message);
            }
        }
    }
}
