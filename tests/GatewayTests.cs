/*
 * Checks the gateway itself. A malformed or unroutable type, action or body must come back with
 * its listed ResultCode and a non-empty Message. A routable module with an unknown behavior
 * succeeds with null data.
 */
using DALMERO.ApplicationService.Const;
using Xunit;

namespace DALMERO.Tests
{
    /// <summary>
    /// 网关：type/action 到处理类的映射与框架错误码
    /// </summary>
    public class GatewayTests
    {
        [Theory]
        [InlineData(null, "Cost.CostManage", "{}", 101)]
        [InlineData("ModuleAPI", null, "{}", 102)]
        [InlineData("ModuleAPI", "Cost.CostManage", null, 103)]
        [InlineData("ModuleAPI", "Cost.CostManage", "{not json", 104)]
        [InlineData("ModuleAPI", "CostManage", "{}", 105)]
        [InlineData("ModuleAPI", "Cost.NoSuchThing", "{}", 106)]
        [InlineData("SystemAPI", "Cost.CostManage", "{}", 106)]
        public void Refuses_a_malformed_request_with_its_error_code(string type, string action, string req, int code)
        {
            // A null part is left out of the query instead of being sent empty, so a missing type
            // leaves a leading ampersand.
            string query = (type == null ? "" : "type=" + type) + (action == null ? "" : "&action=" + action);
            var answer = Api.CallQuery(query, req);

            Assert.Equal(code, (int)answer["ResultCode"]);
            Assert.False(string.IsNullOrEmpty((string)answer["Message"]));
        }

        [Fact]
        public void An_unknown_behavior_answers_success_with_no_data()
        {
            var answer = Api.Call("ModuleAPI", "Cost.CostManage", "school-x", "NoSuchBehavior", new { });

            Assert.Equal(ERROR_CODES.SUCCESS, (int)answer["ResultCode"]);
            // Datas is present as a JSON null, not absent.
            Assert.Equal(Newtonsoft.Json.Linq.JTokenType.Null, answer["Data"]["Datas"].Type);
        }
    }
}
