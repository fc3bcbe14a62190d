/*
 * Tests the Cost.CostManage API for cost types, cost templates, dated cost entries and staff
 * links, each test running in its own fresh school ID. The Cost helper asserts ResultCode 0 and
 * returns the whole answer. SaveDetail and Details wrap the entry save and the paged entry list.
 * Some assertions check scoping by calling as another school ID.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DALMERO.Tests
{
    /// <summary>
    /// 费用管理 Cost.CostManage：费用类型、模板、费用日志与关联人员，均限于当前学校
    /// </summary>
    public class CostManageTests
    {
        private readonly string school = Guid.NewGuid().ToString();

        private JObject Cost(string behavior, object parameters, string schoolID = null)
        {
            var answer = Api.Call("ModuleAPI", "Cost.CostManage", schoolID ?? school, behavior, parameters);
            Assert.True(0 == (int)answer["ResultCode"], answer.ToString());
            return answer;
        }

        private string SaveDetail(string labelDate, int type, decimal money)
        {
            // The new entry's TID comes back as Datas. Tests pass it back to update, delete or
            // link that entry.
            return (string)Cost("SaveCostDetail", new { SaveDetailData = new { LabelDate = labelDate, CostName = "房租", CostType = type, CostMoney = money, Remark = "" } })["Data"]["Datas"];
        }

        private JObject Details(object parameters, string schoolID = null)
        {
            return (JObject)Cost("GetCostDetailList", parameters, schoolID)["Data"]["Datas"];
        }

        [Fact]
        public void Cost_types_are_numbered_per_school_renamed_and_deleted()
        {
            // TypeID 0 creates a type. Numbers are assigned per school, so 房租 becomes 1 and 工资
            // becomes 2, and the other school's 水电 does not shift them.
            Cost("SaveCostType", new { SaveType = new { TypeID = 0, TypeName = "房租" } });
            Cost("SaveCostType", new { SaveType = new { TypeID = 0, TypeName = "工资" } });
            Cost("SaveCostType", new { SaveType = new { TypeID = 0, TypeName = "水电" } }, Guid.NewGuid().ToString());
            // A nonzero TypeID renames the existing type, so type 1 becomes 场地租金 while keeping its
            // number.
            Cost("SaveCostType", new { SaveType = new { TypeID = 1, TypeName = "场地租金" } });
            Cost("DeleteCostType", new { TypeID = 2 });

            var types = (JArray)Cost("GetTypeList", new { })["Data"]["Datas"];

            Assert.Equal(1, types.Count);
            Assert.Equal(1, (int)types[0]["TypeID"]);
            Assert.Equal("场地租金", (string)types[0]["TypeName"]);
        }

        [Fact]
        public void A_cost_template_is_created_updated_and_deleted()
        {
            string tid = (string)Cost("SaveCostModel", new { SaveModelData = new { CostName = "月租", CostType = 1, CostMoney = 3000m, Remark = "每月" } })["Data"]["Datas"];
            // An update by TID changes only CostMoney. CostName and the other fields keep their
            // saved values, as the assertions show.
            Cost("SaveCostModel", new { SaveModelData = new { TID = tid, CostMoney = 3200m } });

            var models = (JArray)Cost("GetModelList", new { })["Data"]["Datas"];
            Assert.Equal(1, models.Count);
            Assert.Equal(tid, (string)models[0]["TID"]);
            Assert.Equal(3200m, (decimal)models[0]["CostMoney"]);
            Assert.Equal("月租", (string)models[0]["CostName"]);

            Cost("DeleteCostModel", new { ModelTID = tid });
            // Deleting an unknown template TID still succeeds.
            Cost("DeleteCostModel", new { ModelTID = Guid.NewGuid().ToString() });
            Assert.Empty((JArray)Cost("GetModelList", new { })["Data"]["Datas"]);
        }

        [Fact]
        public void Cost_entries_are_filtered_by_month_and_type_paged_and_totalled_within_the_school()
        {
            SaveDetail("2026-11-03", 1, 100.5m);
            string second = SaveDetail("2026-11-20", 2, 200m);
            SaveDetail("2026-12-01", 1, 50m);

            // LabelDate "2026-11" matches that month, and TypeID 0 means all types.
            var november = Details(new { LabelDate = "2026-11", PageIndex = 1, PageNum = 10, TypeID = 0 });
            // Entries come newest date first.
            Assert.Equal(new[] { "2026-11-20", "2026-11-03" }, november["listInfo"].Select(r => (string)r["LabelDate"]));
            // totalMoney comes back as a string and sums the filtered rows: 100.5 + 200 = 300.5.
            Assert.Equal(300.5m, decimal.Parse((string)november["totalMoney"]));

            // Type 1 has 2026-12-01 and 2026-11-03. With newest first and one row per page, page 2
            // holds 2026-11-03.
            var pageTwo = Details(new { LabelDate = "", PageIndex = 2, PageNum = 1, TypeID = 1 });
            Assert.Equal("2026-11-03", (string)pageTwo["listInfo"].Single()["LabelDate"]);
            // The total covers every matching row, not just the page: 100.5 + 50 = 150.5.
            Assert.Equal(150.5m, decimal.Parse((string)pageTwo["totalMoney"]));

            var other = Details(new { LabelDate = "", PageIndex = 1, PageNum = 10, TypeID = 0 }, Guid.NewGuid().ToString());
            Assert.Empty(other["listInfo"]);
            // A school with no entries gets an empty list and a total of 0.
            Assert.Equal(0m, decimal.Parse((string)other["totalMoney"]));

            Cost("DeleteCostDetail", new { CostTID = second });
            var after = Details(new { LabelDate = "2026-11", PageIndex = 1, PageNum = 10, TypeID = 0 });
            Assert.Equal(100.5m, decimal.Parse((string)after["totalMoney"]));
        }

        [Fact]
        public void An_updated_cost_entry_keeps_its_id_and_sorts_by_type_when_asked()
        {
            string tid = SaveDetail("2026-10-01", 2, 10m);
            SaveDetail("2026-10-02", 1, 20m);
            // Saving with an existing TID updates that row in place, changing its date, name, type
            // and amount.
            Cost("SaveCostDetail", new { SaveDetailData = new { TID = tid, LabelDate = "2026-10-05", CostName = "水电", CostType = 3, CostMoney = 15m } });

            // SortType "type" orders by CostType ascending, so the updated entry (type 3) moves
            // after the type 1 entry.
            var byType = Details(new { LabelDate = "2026-10", PageIndex = 1, PageNum = 10, TypeID = 0, SortType = "type" });

            Assert.Equal(new[] { 1, 3 }, byType["listInfo"].Select(r => (int)r["CostType"]));
            Assert.Equal(tid, (string)byType["listInfo"][1]["TID"]);
            Assert.Equal("水电", (string)byType["listInfo"][1]["CostName"]);
        }

        [Fact]
        public void Linking_staff_to_an_entry_replaces_the_earlier_links()
        {
            string tid = SaveDetail("2026-09-01", 1, 10m);
            // ListPersonID is a comma-separated list of person IDs.
            Cost("CostLinkPerson", new { SaveLink = new { CostTID = tid, ListPersonID = "p1,p2" } });
            Cost("CostLinkPerson", new { SaveLink = new { CostTID = tid, ListPersonID = "p3" } });

            // Only links with IsDelete 0 are concatenated, so the rows removed by the second link
            // call do not show.
            object links = Api.Scalar(string.Format("select group_concat(PersonID) from TS44_01_CostLinkPerson where CostID='{0}' and IsDelete=0 and SchoolID='{1}'", tid, school));

            Assert.Equal("p3", links);
        }
    }
}
