using System;
using System.Text;
using ElleLix.HistClient.Database;
using Xunit;

namespace Tests.HistClientPart
{
    /// <summary>The cloud sign-in's token step: the tenant is read from the signed-in user's token.</summary>
    public class CloudSignInTests
    {
        static string Part(string json)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(json)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        [Fact]
        public void TenantIdIsReadFromTheTokenWithoutVerifyingItsSignature()
        {
            string token = Part("{\"alg\":\"HS256\",\"typ\":\"JWT\"}") + "." + Part("{\"sub\":\"operator\",\"tenantid\":\"plant-7\"}") + "." + Part("not signed here");
            Assert.Equal("plant-7", new aaHttpServer("cloud").GetTenantId(token));
        }
    }
}
