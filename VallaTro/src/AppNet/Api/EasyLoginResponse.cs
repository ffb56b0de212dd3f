/*
 * Declares an internal response class that has no members.
 */
using VallaTro.Models;
using System.Numerics;
using Newtonsoft.Json;
using VallaTro.AppNet;
using VallaTro.AppLog;
using VallaTro.AppConvert;

namespace VallaTro.AppNet.Api
{
    class EasyLoginResponse
    {
       
    }
}
