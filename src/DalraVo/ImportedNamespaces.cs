// Namespaces of the studio SDK that DeadPanel imports and takes nothing from.
namespace DalraVo.PlayerPrefsPlus { }
namespace DalraVo.XUIPlus { }
