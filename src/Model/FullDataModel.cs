/*
 * Everything GetFullData returns: documents, headers and subdocuments as three flat lists, linked
 * through shared Document_ID and SubHeader_ID strings.
 */
using System.Collections.Generic;

namespace melriMex.Model
{
    public class FullDataModel
    {
        public List<MainDocumentModel> documents { get; set; }
        public List<SubHeaderModel> headers { get; set; }
        public List<SubDocumentModel> subdocuments { get; set; }
    }
}
