/*
 * Namespaces that the given files name only in using lines and that hold no type of the game.
 * A namespace exists only with a type in it, so each gets one empty internal placeholder.
 */
namespace Common { internal class NamespacePlaceholder { } }
namespace Game.SceneStates { internal class NamespacePlaceholder { } }
namespace Game.TimerType { internal class NamespacePlaceholder { } }
namespace Mgr { internal class NamespacePlaceholder { } }
namespace Stores { internal class NamespacePlaceholder { } }
namespace LuaFramework { internal class NamespacePlaceholder { } }
namespace Excel { internal class NamespacePlaceholder { } }
