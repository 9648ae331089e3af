/*
 * Declares asynchronous trip, vehicle and driver-detail operations, with driver detail updated
 * locally or online, returning strings, booleans, a vehicle list or DataSets; Program binds it to
 * OPSP0120TService.
 */
using System.Data;
using GalveBex.Data.Models.Operaitions.Maintenance;

namespace GalveBex.Data.Services.Operations;

public interface IOPSP0120TService
{
    Task<string> PostLocalOPSP0120T();
    Task<string> LoadAllOfflineTrips();
    Task<List<GENSRCH>> GetVehicleList(string truckID);
    Task<bool> ValidateDriverDetail();
    Task<bool> UpdateLocalDriverDetail(DriverDetail dd);
    Task<bool> UpdateOnlineDriverDetail(DriverDetail dd);
    Task<bool> DeleteDriverDetail();
    Task<DataSet> LoadAllActiveTrips();
    Task<DataSet> GetTrip(string tripID);
    Task<bool> UpdateLocalOPSTRPMS(OPSTRPMS tModel);
}
