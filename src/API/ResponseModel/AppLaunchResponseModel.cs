/*
 * Reply wrapper for GetIsAppLaunch, holding a Data list of launch records.
 */
using System.Collections.Generic;
using melriMex.Model;

namespace melriMex.API.ResponseModel
{
    public class AppLaunchResponseModel
    {
        public List<AppLaunchModel> Data { get; set; }
    }
}
