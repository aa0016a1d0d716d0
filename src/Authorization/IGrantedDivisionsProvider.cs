/*
 * Reports granted divisions through a per-id check, a lookup by id and the full read-only
 * collection.
 */
using Ixdalin.MapView.Client.Models;
using System.Collections.Generic;

namespace Ixdalin.MapView.Core.Authorization
{
    public interface IGrantedDivisionsProvider
    {
        bool IsGrantedForDivision(string divisionId);

        Division GetGrantedDivisionById(string divisionId);

        IReadOnlyCollection<Division> GrantedDivisions { get; }
    }
}
