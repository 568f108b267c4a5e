/* Part of the stand-in for the native engine HAPI wraps (see engine.h).
 * Covers decisions and utilities (expected utilities, policy update, requisite parents/ancestors),
 * MAP configurations, sensitivity constants and sets, explanations, simulation and random deviates.
 * Plain: everything is computed by enumerating the joint configurations of the discrete chance,
 * decision and function nodes; policies are updated in one backward sweep (single policy update);
 * evidence on continuous nodes is ignored here, and continuous nodes are not simulated. */
#include "engine.h"
#include <math.h>
#include <stdlib.h>
#include <string.h>

static int bad_node(h_node *n) {  /* 0 if n is a node of a compiled domain */
  if (!n) return h_fail(H_ERR_USAGE);
  return dom_need_compiled(n->dom);
}

static int need_joint(h_node *n) {  /* 0 if n is a node of the joint of a compiled domain */
  if (bad_node(n)) return h_errcode;
  return n->disc_index >= 0 ? 0 : h_fail(H_ERR_USAGE);
}

static int node_pos(h_domain *d, h_node *n) {
  for (int i = 0; i < d->nnodes; i++)
    if (d->nodes[i] == n) return i;
  return -1;
}

/* Product of the tables of the joint's nodes except skip's, times the propagated findings (fnd 0:
 * none, 1: all, 2: all but skip's). */
static double weight(h_domain *d, size_t cfg, h_node *skip, int fnd) {
  double w = 1;
  for (int i = 0; i < d->ndisc && w != 0; i++) {
    h_node *n = d->disc[i];
    if (n != skip) w *= node_table_entry(n, cfg);
    if ((fnd == 1 || (fnd == 2 && n != skip)) && n->prop_finding)
      w *= n->prop_finding[cfg_state(d, cfg, i)];
  }
  return w;
}

/* Sum of the posterior weights (d->pe is the largest one after a max propagation). */
static double post_sum(h_domain *d) {
  double s = 0;
  for (size_t c = 0; d->post && c < d->jsize; c++) s += d->post[c];
  return s;
}

static double util_of(h_node *u, size_t cfg) { return u->table->data[node_parent_row(u, cfg)]; }

static double *total_utilities(h_domain *d) {  /* per joint config, sum of the utility nodes */
  double *tu = h_alloc(d->jsize * sizeof(double) + 1);
  for (int i = 0; i < d->nnodes; i++)
    if (d->nodes[i]->category == H_CAT_UTILITY)
      for (size_t c = 0; c < d->jsize; c++) tu[c] += util_of(d->nodes[i], c);
  return tu;
}

/* ---- expected utilities ---- */

void dom_compute_utilities(h_domain *d) {
  double pe = post_sum(d), *tu;
  if (pe <= 0) return;
  tu = total_utilities(d);
  for (int i = 0; i < d->nnodes; i++) {
    h_node *u = d->nodes[i];
    if (u->category != H_CAT_UTILITY) continue;
    u->eu = 0;
    for (size_t c = 0; c < d->jsize; c++) u->eu += d->post[c] * util_of(u, c);
    u->eu /= pe;
  }
  for (int i = 0; i < d->ndisc; i++) {
    h_node *n = d->disc[i];
    int dec = n->category == H_CAT_DECISION;
    double *den = h_alloc(n->nstates * sizeof(double));
    n->state_eu = realloc(n->state_eu, n->nstates * sizeof(double));
    memset(n->state_eu, 0, n->nstates * sizeof(double));
    /* a decision's state: its policy replaced by "choose s" (and its own finding dropped) */
    for (size_t c = 0; c < d->jsize; c++) {
      double w = dec ? weight(d, c, n, 2) : d->post[c];
      int s = cfg_state(d, c, i);
      n->state_eu[s] += w * tu[c];
      den[s] += w;
    }
    for (int s = 0; s < n->nstates; s++) n->state_eu[s] = den[s] > 0 ? n->state_eu[s] / den[s] : 0;
    free(den);
  }
  free(tu);
}

double h_domain_get_expected_utility(h_domain *d) {
  H_BEGIN;
  if (!d) return h_fail_d(H_ERR_USAGE);
  if (dom_need_compiled(d)) return -1;
  double eu = 0;
  for (int i = 0; i < d->nnodes; i++)
    if (d->nodes[i]->category == H_CAT_UTILITY) eu += d->nodes[i]->eu;
  return eu;
}

double h_node_get_expected_utility(h_node *n, size_t state) {
  H_BEGIN;
  if (bad_node(n)) return -1;
  if (n->category == H_CAT_UTILITY) return n->eu;
  if (n->disc_index < 0 || state >= (size_t)n->nstates || !n->state_eu) return h_fail_d(H_ERR_USAGE);
  return n->state_eu[state];
}

/* Moments and range of utility node u over the configurations of positive posterior probability. */
static int util_stats(h_node *u, double *mean, double *var, double *mn, double *mx) {
  if (bad_node(u)) return h_errcode;
  h_domain *d = u->dom;
  double s1 = 0, s2 = 0, pe = post_sum(d);
  if (u->category != H_CAT_UTILITY || pe <= 0) return h_fail(H_ERR_USAGE);
  *mn = HUGE_VAL; *mx = -HUGE_VAL;
  for (size_t c = 0; c < d->jsize; c++) {
    if (d->post[c] <= 0) continue;
    double v = util_of(u, c), p = d->post[c] / pe;
    s1 += p * v; s2 += p * v * v;
    if (v < *mn) *mn = v;
    if (v > *mx) *mx = v;
  }
  *mean = s1; *var = fmax(0, s2 - s1 * s1);
  return 0;
}

double h_node_get_variance_of_utility(h_node *n) {
  H_BEGIN;
  double m, v, lo, hi;
  return util_stats(n, &m, &v, &lo, &hi) ? -1 : v;
}

double h_node_get_min_utility(h_node *n) {
  H_BEGIN;
  double m, v, lo, hi;
  return util_stats(n, &m, &v, &lo, &hi) ? -1 : lo;
}

double h_node_get_max_utility(h_node *n) {
  H_BEGIN;
  double m, v, lo, hi;
  return util_stats(n, &m, &v, &lo, &hi) ? -1 : hi;
}

static int *closure(h_node *n, int down);

/* Backward sweep over the decisions: for each configuration of a decision's parents the policy
 * picks the state with the largest expected total utility (later decisions already updated). The
 * graph fixes the order: a decision's ancestors are fewer than those of each decision it precedes. */
int h_domain_update_policies(h_domain *d) {
  H_BEGIN;
  if (!d) return h_fail(H_ERR_USAGE);
  if (dom_need_compiled(d)) return h_errcode;
  double *tu = total_utilities(d);
  int *nanc = h_alloc(d->ndisc * sizeof(int) + 1), most = 0;
  for (int i = 0; i < d->ndisc; i++) {
    if (d->disc[i]->category != H_CAT_DECISION) continue;
    int *anc = closure(d->disc[i], 0);
    for (int j = 0; j < d->nnodes; j++) nanc[i] += anc[j];
    if (nanc[i] > most) most = nanc[i];
    free(anc);
  }
  for (int k = most; k >= 0; k--) for (int i = d->ndisc - 1; i >= 0; i--) {
    h_node *D = d->disc[i];
    if (D->category != H_CAT_DECISION || nanc[i] != k) continue;
    h_table *t = D->table;
    double *sc = h_alloc(t->size * sizeof(double));
    for (size_t c = 0; c < d->jsize; c++) sc[node_row(D, c)] += weight(d, c, D, 2) * tu[c];
    for (size_t r = 0; r < t->size; r += D->nstates) {
      int best = 0;
      for (int s = 1; s < D->nstates; s++)
        if (sc[r + s] > sc[r + best] + 1e-12 * fabs(sc[r + best])) best = s;
      for (int s = 0; s < D->nstates; s++) t->data[r + s] = s == best;
    }
    free(sc);
    dom_invalidate(d);
  }
  free(tu); free(nanc);
  return dom_run(d, d->equilibrium == H_EQ_MAX ? H_EQ_MAX : H_EQ_SUM,
                 d->mode == H_MODE_FAST ? H_MODE_FAST : H_MODE_NORMAL);
}

/* ---- requisite parents and ancestors ---- */

/* mark[i] for d->nodes[i]: descendants (down) or ancestors (!down) of n, n itself excluded. */
static int *closure(h_node *n, int down) {
  h_domain *d = n->dom;
  int *mark = h_alloc(d->nnodes * sizeof(int) + 1), more = 1;
  while (more) {
    more = 0;
    for (int i = 0; i < d->nnodes; i++) {
      h_node *m = d->nodes[i];
      for (int j = 0; j < m->npar; j++) {
        int p = node_pos(d, m->parents[j]);
        if (down && !mark[i] && (m->parents[j] == n || mark[p])) mark[i] = more = 1;
        if (!down && !mark[p] && (m == n || mark[i])) mark[p] = more = 1;
      }
    }
  }
  return mark;
}

/* The candidates in cand[0..nc) that are not d-separated from the utility nodes descending from D
 * given D and the other candidates. */
static void **requisite(h_node *D, int nc, h_node **cand) {
  h_domain *d = D->dom;
  int *desc = closure(D, 1), *conn = h_alloc(d->nnodes * sizeof(int) + 1), nr = 0;
  h_node **hard = h_alloc((nc + 1) * sizeof(h_node *)), **res = h_alloc((nc + 1) * sizeof(h_node *));
  for (int k = 0; k < nc; k++) {
    int nh = 0;
    hard[nh++] = D;
    for (int j = 0; j < nc; j++)
      if (j != k) hard[nh++] = cand[j];
    memset(conn, 0, d->nnodes * sizeof(int));
    dom_dsep(d, 1, &cand[k], nh, hard, 0, NULL, conn);
    for (int i = 0; i < d->nnodes; i++)
      if (desc[i] && conn[i] && d->nodes[i]->category == H_CAT_UTILITY) { res[nr++] = cand[k]; break; }
  }
  void **out = list_out(d, res, nr);
  free(desc); free(conn); free(hard); free(res);
  return out;
}

static int need_decision(h_node *n) {
  if (bad_node(n)) return h_errcode;
  return n->category == H_CAT_DECISION ? 0 : h_fail(H_ERR_USAGE);
}

void **h_node_get_requisite_parents(h_node *n) {
  H_BEGIN;
  if (need_decision(n)) return NULL;
  return requisite(n, n->npar, n->parents);
}

/* Plain reading: what is known when D is taken, remembering the past (no forgetting), is D's
 * parents plus each earlier decision (ancestor of D) and that decision's parents. The requisite
 * ancestors are those of them not d-separated from D's utilities given D and the rest of them. */
void **h_node_get_requisite_ancestors(h_node *n) {
  H_BEGIN;
  if (need_decision(n)) return NULL;
  h_domain *d = n->dom;
  int *anc = closure(n, 0), *in = h_alloc(d->nnodes * sizeof(int) + 1), nc = 0;
  for (int j = 0; j < n->npar; j++) in[node_pos(d, n->parents[j])] = 1;
  for (int i = 0; i < d->nnodes; i++) {
    h_node *m = d->nodes[i];
    if (!anc[i] || m->category != H_CAT_DECISION) continue;
    in[i] = 1;
    for (int j = 0; j < m->npar; j++) in[node_pos(d, m->parents[j])] = 1;
  }
  h_node **cand = h_alloc((d->nnodes + 1) * sizeof(h_node *));
  for (int i = 0; i < d->nnodes; i++)
    if (in[i]) cand[nc++] = d->nodes[i];
  void **out = requisite(n, nc, cand);
  free(anc); free(in); free(cand);
  return out;
}

/* ---- MAP configurations ---- */

typedef struct { double p; size_t i; } ranked;

static int by_p_desc(const void *a, const void *b) {
  const ranked *x = a, *y = b;
  if (x->p != y->p) return x->p < y->p ? 1 : -1;
  return x->i < y->i ? -1 : x->i > y->i;
}

static int need_post(h_domain *d) {
  if (dom_need_compiled(d)) return h_errcode;
  return post_sum(d) > 0 ? 0 : h_fail(H_ERR_USAGE);
}

int h_domain_find_map_configurations(h_domain *d, void **nodes, double min) {
  H_BEGIN;
  if (!d || !nodes || min < 0 || min > 1) return h_fail(H_ERR_USAGE);
  if (need_post(d)) return h_errcode;
  h_node **ns = (h_node **)nodes;
  int n = 0;
  size_t size = 1;
  for (; ns[n]; n++) {
    if (ns[n]->dom != d || ns[n]->disc_index < 0) return h_fail(H_ERR_USAGE);
    size *= ns[n]->nstates;
  }
  double pe = post_sum(d);
  ranked *r = h_alloc(size * sizeof(ranked));
  for (size_t i = 0; i < size; i++) r[i].i = i;
  for (size_t c = 0; c < d->jsize; c++) {
    size_t k = 0;
    for (int j = 0; j < n; j++) k = k * ns[j]->nstates + cfg_state(d, c, ns[j]->disc_index);
    r[k].p += d->post[c] / pe;
  }
  qsort(r, size, sizeof(ranked), by_p_desc);
  size_t m = 0;
  while (m < size && r[m].p >= min) m++;
  free(d->map_cfg); free(d->map_prob);
  d->nmap = m; d->map_n = n;
  d->map_cfg = h_alloc((m * n + 1) * sizeof(size_t));
  d->map_prob = h_alloc((m + 1) * sizeof(double));
  for (size_t i = 0; i < m; i++) {
    size_t k = r[i].i;
    for (int j = n - 1; j >= 0; j--) { d->map_cfg[i * n + j] = k % ns[j]->nstates; k /= ns[j]->nstates; }
    d->map_prob[i] = r[i].p;
  }
  free(r);
  return 0;
}

long h_domain_get_number_of_map_configurations(h_domain *d) {
  H_BEGIN;
  if (!d) return h_fail(H_ERR_USAGE), -1;
  return (long)d->nmap;
}

size_t *h_domain_get_map_configuration(h_domain *d, size_t index) {
  H_BEGIN;
  if (!d || index >= d->nmap) return h_fail_null(H_ERR_USAGE);
  return d->map_cfg + index * d->map_n;
}

double h_domain_get_probability_of_map_configuration(h_domain *d, size_t index) {
  H_BEGIN;
  if (!d || index >= d->nmap) return h_fail_d(H_ERR_USAGE);
  return d->map_prob[index];
}

/* ---- sensitivity ---- */

/* k = a, b, c, d with P(O=o, e) = a x + b and P(e) = c x + d, x being entry `input` of N's table and
 * the other entries of its column scaled in proportion (evenly when x was 1). */
static void sens_consts(h_node *N, size_t input, h_node *O, size_t o, double k[4]) {
  h_domain *d = N->dom;
  int ns = N->nstates;
  size_t col = input / ns, st = input % ns;
  double th = N->table->data[input];
  k[0] = k[1] = k[2] = k[3] = 0;
  for (size_t c = 0; c < d->jsize; c++) {
    double w = weight(d, c, N, 1);
    if (w == 0) continue;
    size_t row = node_row(N, c);
    double slope = 0, icpt = N->table->data[row];
    if (row / ns == col) {
      if (row % ns == st) slope = 1, icpt = 0;
      else if (1 - th > 1e-12) slope = -icpt / (1 - th), icpt /= 1 - th;
      else slope = -1.0 / (ns - 1), icpt = 1.0 / (ns - 1);
    }
    k[2] += w * slope; k[3] += w * icpt;
    if ((size_t)cfg_state(d, c, O->disc_index) == o) { k[0] += w * slope; k[1] += w * icpt; }
  }
}

static h_node **sens_set(h_domain *d, h_node *O, size_t o) {
  h_node **set = h_alloc((d->ndisc + 1) * sizeof(h_node *));
  int n = 0;
  for (int i = 0; i < d->ndisc; i++) {
    h_node *N = d->disc[i];
    if (N->category != H_CAT_CHANCE) continue;
    for (size_t e = 0; e < N->table->size; e++) {
      double k[4];
      sens_consts(N, e, O, o, k);
      double scale = (fabs(k[0]) + fabs(k[1])) * (fabs(k[2]) + fabs(k[3]));
      if (fabs(k[0] * k[3] - k[1] * k[2]) > 1e-9 * scale) { set[n++] = N; break; }
    }
  }
  return set;
}

static void sens_clear(h_domain *d) {
  for (int i = 0; i < d->nsens_out; i++) free(d->sens_sets[i]);
  free(d->sens_sets); free(d->sens_out); free(d->sens_state);
  d->nsens_out = 0; d->sens_sets = NULL; d->sens_out = NULL; d->sens_state = NULL;
}

static int sens_compute(h_domain *d, int n, h_node **nodes, const size_t *states) {
  if (n < 1 || !states) return h_fail(H_ERR_USAGE);
  if (need_post(d)) return h_errcode;
  for (int i = 0; i < n; i++)
    if (nodes[i]->dom != d || nodes[i]->disc_index < 0 || states[i] >= (size_t)nodes[i]->nstates)
      return h_fail(H_ERR_USAGE);
  sens_clear(d);
  d->nsens_out = n;
  d->sens_out = h_alloc(n * sizeof(h_node *));
  d->sens_state = h_alloc(n * sizeof(size_t));
  d->sens_sets = h_alloc(n * sizeof(h_node **));
  for (int i = 0; i < n; i++) {
    d->sens_out[i] = nodes[i]; d->sens_state[i] = states[i];
    d->sens_sets[i] = sens_set(d, nodes[i], states[i]);
  }
  return 0;
}

int h_node_compute_sensitivity_data(h_node *n, size_t state) {
  H_BEGIN;
  if (!n) return h_fail(H_ERR_USAGE);
  return sens_compute(n->dom, 1, &n, &state);
}

int h_domain_compute_sensitivity_data(h_domain *d, void **nodes, size_t *states) {
  H_BEGIN;
  if (!d || !nodes) return h_fail(H_ERR_USAGE);
  int n = 0;
  while (nodes[n]) n++;
  return sens_compute(d, n, (h_node **)nodes, states);
}

void **h_domain_get_sensitivity_set_by_output(h_domain *d, size_t output) {
  H_BEGIN;
  if (!d || output >= (size_t)d->nsens_out) return h_fail_null(H_ERR_USAGE);
  return (void **)d->sens_sets[output];
}

void **h_domain_get_sensitivity_set(h_domain *d) { return h_domain_get_sensitivity_set_by_output(d, 0); }

int h_node_get_sensitivity_constants_by_output(h_node *n, size_t input, size_t output, double *a,
                                               double *b, double *c, double *dd) {
  H_BEGIN;
  if (need_joint(n)) return h_errcode;
  h_domain *d = n->dom;
  if (output >= (size_t)d->nsens_out || input >= n->table->size || !a || !b || !c || !dd)
    return h_fail(H_ERR_USAGE);
  double k[4];
  sens_consts(n, input, d->sens_out[output], d->sens_state[output], k);
  *a = k[0]; *b = k[1]; *c = k[2]; *dd = k[3];
  return 0;
}

int h_node_get_sensitivity_constants(h_node *n, size_t input, double *a, double *b, double *c,
                                     double *d) {
  return h_node_get_sensitivity_constants_by_output(n, input, 0, a, b, c, d);
}

/* ---- explanations ---- */

static void expl_clear(h_domain *d) {
  for (size_t i = 0; i < d->nexpl; i++) free(d->expl[i]);
  free(d->expl); free(d->expl_score);
  d->expl = NULL; d->expl_score = NULL; d->nexpl = 0; d->expl_valid = 0;
}

static int has_finding(h_node *n) {
  for (int s = 0; n->finding && s < n->nstates; s++)
    if (n->finding[s] != 1) return 1;
  return 0;
}

/* Score of evidence subset S: P(e_S | X=x) / P(e_S | alternative), from the joint without findings;
 * the alternative is Y=y when Y is given, else X != x. */
int h_node_compute_explanation_data(h_node *X, size_t x, h_node *Y, size_t y, size_t max) {
  H_BEGIN;
  if (need_joint(X) || (Y && need_joint(Y))) return h_errcode;
  h_domain *d = X->dom;
  if (x >= (size_t)X->nstates || (Y && (Y->dom != d || y >= (size_t)Y->nstates))) return h_fail(H_ERR_USAGE);
  h_node *ev[64];
  int m = 0;
  for (int i = 0; i < d->ndisc && m < 64; i++)
    if (d->disc[i] != X && d->disc[i] != Y && has_finding(d->disc[i])) ev[m++] = d->disc[i];
  double ph = 0, pa = 0;
  for (size_t c = 0; c < d->jsize; c++) {
    int hx = (size_t)cfg_state(d, c, X->disc_index) == x;
    ph += hx ? d->joint[c] : 0;
    pa += (Y ? (size_t)cfg_state(d, c, Y->disc_index) == y : !hx) ? d->joint[c] : 0;
  }
  if (ph <= 0 || pa <= 0) return h_fail(H_ERR_USAGE);
  expl_clear(d);
  size_t nmask = m ? ((size_t)1 << m) - 1 : 0, n = 0;
  ranked *r = h_alloc((nmask + 1) * sizeof(ranked));
  for (size_t mask = 1; mask <= nmask; mask++) {
    if ((size_t)__builtin_popcountll(mask) > max) continue;
    double nh = 0, na = 0;
    for (size_t c = 0; c < d->jsize; c++) {
      double w = d->joint[c];
      for (int j = 0; j < m && w != 0; j++)
        if (mask >> j & 1) w *= ev[j]->finding[cfg_state(d, c, ev[j]->disc_index)];
      int hx = (size_t)cfg_state(d, c, X->disc_index) == x;
      nh += hx ? w : 0;
      na += (Y ? (size_t)cfg_state(d, c, Y->disc_index) == y : !hx) ? w : 0;
    }
    r[n].i = mask;
    r[n++].p = na > 0 ? (nh / ph) / (na / pa) : nh > 0 ? HUGE_VAL : 0;
  }
  qsort(r, n, sizeof(ranked), by_p_desc);
  d->nexpl = n;
  d->expl = h_alloc((n + 1) * sizeof(h_node **));
  d->expl_score = h_alloc((n + 1) * sizeof(double));
  for (size_t i = 0; i < n; i++) {
    h_node **set = d->expl[i] = h_alloc((m + 1) * sizeof(h_node *));
    for (int j = 0, k = 0; j < m; j++)
      if (r[i].i >> j & 1) set[k++] = ev[j];
    d->expl_score[i] = r[i].p;
  }
  d->expl_valid = 1;
  free(r);
  return 0;
}

long h_domain_get_number_of_explanations(h_domain *d) {
  H_BEGIN;
  if (!d || !d->expl_valid) return h_fail(H_ERR_USAGE), -1;
  return (long)d->nexpl;
}

void **h_domain_get_explanation(h_domain *d, size_t rank) {
  H_BEGIN;
  if (!d || !d->expl_valid || rank >= d->nexpl) return h_fail_null(H_ERR_USAGE);
  return (void **)d->expl[rank];
}

double h_domain_get_explanation_score(h_domain *d, size_t index) {
  H_BEGIN;
  if (!d || !d->expl_valid || index >= d->nexpl) return h_fail_d(H_ERR_USAGE);
  return d->expl_score[index];
}

/* ---- simulation and random numbers ---- */

int h_domain_simulate(h_domain *d) {
  H_BEGIN;
  if (!d) return h_fail(H_ERR_USAGE);
  if (need_post(d)) return h_errcode;
  double u = rng_uniform(d) * post_sum(d), acc = 0;
  size_t c = 0, last = 0;
  for (; c < d->jsize; c++) {
    if (d->post[c] <= 0) continue;
    last = c;
    if ((acc += d->post[c]) > u) break;
  }
  if (c == d->jsize) c = last;  /* rounding at the top end */
  for (int i = 0; i < d->ndisc; i++) d->disc[i]->sampled = cfg_state(d, c, i);
  for (int i = 0; i < d->nnodes; i++)
    if (d->nodes[i]->category == H_CAT_UTILITY) d->nodes[i]->sampled_utility = util_of(d->nodes[i], c);
  return 0;
}

long h_node_get_sampled_state(h_node *n) {
  H_BEGIN;
  if (need_joint(n)) return -1;
  return n->sampled;
}

double h_node_get_sampled_utility(h_node *n) {
  H_BEGIN;
  if (bad_node(n)) return -1;
  if (n->category != H_CAT_UTILITY) return h_fail_d(H_ERR_USAGE);
  return n->sampled_utility;
}

int h_domain_seed_random(h_domain *d, unsigned int seed) {
  H_BEGIN;
  if (!d) return h_fail(H_ERR_USAGE);
  d->rng = seed;
  return 0;
}

double h_domain_get_uniform_deviate(h_domain *d) {
  H_BEGIN;
  if (!d) return h_fail_d(H_ERR_USAGE);
  return rng_uniform(d);
}

double h_domain_get_normal_deviate(h_domain *d, double mean, double variance) {
  H_BEGIN;
  if (!d || variance < 0) return h_fail_d(H_ERR_USAGE);
  return mean + sqrt(variance) * rng_normal(d);
}
