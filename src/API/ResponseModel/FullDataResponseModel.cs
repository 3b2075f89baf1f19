/*
 * Reply wrapper for GetFullData, whose Data holds a single FullDataModel.
 */
using melriMex.Model;

namespace melriMex.API.ResponseModel
{
    public class FullDataResponseModel
    {
        public FullDataModel Data { get; set; }
    }
}
