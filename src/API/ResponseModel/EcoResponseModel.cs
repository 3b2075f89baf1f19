/*
 * Reply wrapper for EcoApi, holding the EcoSector list of sectors.
 */
using System.Collections.Generic;
using melriMex.Model;

namespace melriMex.API.ResponseModel
{
    public class EcoResponseModel
    {
        public List<EcoSectorModel> EcoSector { get; set; }
    }
}
