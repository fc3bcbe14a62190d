/*
 * Request shapes for the exam plan API. One flat parameter class carries fields that each
 * operation reads selectively, and nested payloads carry activation, question-adding and exam-sync
 * data.
 */
using System;
using System.Collections.Generic;

namespace DALMERO.ApplicationService.Module.ModuleAPI.Question.ExamPlan
{
    public class ExamPlanRP:DALMERO.ApplicationService.Base.BaseAPIRequestParameter
    {
        /// <summary>
        /// Comma-separated edition codes. GetPlanList passes the last one separately, and
        /// AddPlanInfo drops the last five characters.
        /// </summary>
        public string EditionTypeCode { get; set; }
        public string QsTypeID { get; set; }
        public string PlanID { get; set; }
        public string ModeDetailID { get; set; }
        public string Condition { get; set; }
        public string QsDetailID { get; set; }
        public string PlanType { get; set; }
        /// <summary>
        /// 1-based; page 1 covers rows 0 to PageNum.
        /// </summary>
        public int PageIndex { get; set; }
        public int PageNum { get; set; }
        public string SortType { get; set; }
        public SaveData SaveData { get; set; }
        public AddQsInfo AddQsInfo { get; set; }
        public SyncExam SyncExam { get; set; }
    }
    /// <summary>
    /// 激活或修改Model
    /// </summary>
    public class SaveData
    {
        public string PlanID { get; set; }
        public string EditionTypeCode { get; set; }
        /// <summary>
        /// Modes to update; entries without a ModeDetailID are ignored.
        /// </summary>
        public List<ModeList> modeList { get; set; }
        /// <summary>
        /// The full desired set of question types; stored pairs missing from it are deleted.
        /// </summary>
        public List<QsTypeList> qsTypeList { get; set; }
    }

    public class ModeList
    {
        public string ModeDetailID { get; set; }
        public string ModeTypeID { get; set; }
        public string TypeID { get; set; }
        public string ModeTypeName { get; set; }
        public string TypeName { get; set; }
    }
    public class QsTypeList
    {
        public string ModeDetailID { get; set; }
        public string QsTypeID { get; set; }
        /// <summary>
        /// Written to new rows and to every matching stored row.
        /// </summary>
        public int PlanNum { get; set; }
        public int AddNum { get; set; }
    }
    public class AddQsInfo
    {
        public string ModeDetailID { get; set; }
        public string QsTypeID { get; set; }
        public string QsID { get; set; }
    }

    public class SyncExam
    {
        /// <summary>
        /// Empty to create a new paper; otherwise the paper's GUID.
        /// </summary>
        public string ExamID { get; set; }
        public string TestName { get; set; }
        public string Range { get; set; }
        public string Type { get; set; }
        public string Mode { get; set; }
        public string EditionType { get; set; }
        public string Content { get; set; }
        public string ModeDetailID { get; set; }
    }
}
