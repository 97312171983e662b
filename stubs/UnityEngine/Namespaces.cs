// Stand-in for the namespaces UnityEngine.UI, UnityEngine.Assertions, UnityEngine.Events and UnityEngine.Playables
// (Unity engine): src imports them without using any member, so each only needs to exist (one placeholder type each).
namespace UnityEngine.UI {
  internal static class NamespacePlaceholder {
  }
}

namespace UnityEngine.Assertions {
  internal static class NamespacePlaceholder {
  }
}

namespace UnityEngine.Events {
  internal static class NamespacePlaceholder {
  }
}

namespace UnityEngine.Playables {
  internal static class NamespacePlaceholder {
  }
}
