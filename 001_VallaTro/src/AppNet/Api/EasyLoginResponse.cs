using VallaTro.Models;
using System.Numerics;
using Newtonsoft.Json;
using VallaTro.AppNet;
using VallaTro.AppLog;
using VallaTro.AppDatabase;
using VallaTro.AppConvert;

namespace VallaTro.AppNet.Api
{
    class EasyLoginResponse
    {
       
    }
}
