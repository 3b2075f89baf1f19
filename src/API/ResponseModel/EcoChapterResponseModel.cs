/*
 * Reply wrapper shared by EcoChapterApi and EcoChapterHeadApi, holding chapter entries.
 */
using System.Collections.Generic;
using melriMex.Model;

namespace melriMex.API.ResponseModel

{
    public class EcoChapterResponseModel
    {
        public List<EcoChapterModel> EcoChapter { get; set; }
    }
}
