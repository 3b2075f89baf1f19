/*
 * Reply wrapper for GetBanner, holding a banner list of entries.
 */
using System.Collections.Generic;
using melriMex.Model;

namespace melriMex.API.ResponseModel
{
    public class BannerResponseModel
    {
        public List<BannerModel> banner { get; set; }
    }
}
