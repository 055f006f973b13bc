/*
 * Declares ChannelPostService, a class with no members.
 */
using DomainLayer;
using InfrastructureLayer.Models.Responce;
using System.Web;

namespace ApplicationLayer.ChannelPostService
{
    public class ChannelPostService
    {
    }
}
